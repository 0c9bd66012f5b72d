/*
 * Describes one picture asset as it passes between the photo studio's parts: its category, the
 * paths it is loaded from (a Resources name for a bundled background, a file path for an album
 * picture), the textures once loaded, the character or view it belongs to and its index.
 * GameContext binds it without ToSingleton, so each injection gets a new instance.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TallenorAssetData
	{
		public AssetCategoryType targetCategoryType;
		public string targetCharacterName;
		public string[] targetIconPaths;
		public Texture[] targetIcons;
		public int targetIndex;
	}
}
