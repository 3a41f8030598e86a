// The HUD's part of the prefabs: the level-up particle that InventoryControl.LevelUp spawns on the player (a blank placeholder).
// The HUD objects themselves (RamDisplay, MouseoverGUI, HintGUI, ...) are in MainScene.cs.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static GameObject levelUpParticle;

		static void RegisterSocial()
		{
			levelUpParticle = Prefab(Obj("LevelUpParticle", typeof(ParticleSystem), typeof(Renderer)));
		}

		// PrefabContainerObject's HUD fields.
		static void SocialContainer(PrefabContainer p)
		{
			p.LevelUpParticle = levelUpParticle;
		}
	}
}
