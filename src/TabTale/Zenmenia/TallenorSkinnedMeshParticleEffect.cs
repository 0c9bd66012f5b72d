/*
 * The particle effect that CCCharacterDress loads onto a dress item's skinned mesh and switches
 * on through enabled. It carries no logic of its own.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class TallenorSkinnedMeshParticleEffect : MonoBehaviour
	{
	}
}
