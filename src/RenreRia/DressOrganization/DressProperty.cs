/*
 * Serializable per-scene dress settings: either one item's index, lock flag and tags, or a random
 * pick's item count and locked share.
 */
using System;

namespace RenreRia.DressOrganization
{
	[Serializable]
	public struct DressProperty
	{
		public GameSceneID scene;
		public int index;
		public bool locked;
		public string tags;
	}

	[Serializable]
	public struct DressRandomProperty
	{
		public GameSceneID scene;
		public int number;
		public float lockPropotion;
	}
}
