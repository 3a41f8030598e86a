// The enemies, registered under EnemySpawner.EnemyIndex's names: walkers with their model's animation-event relays and a
// weak-spot head, the shielder carrying its BubbleShield, and the End building's hovering shark; all shatter into cubes.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Every enemy gets the one ShatterCube prefab. Spider and Gunner differ only in their AI
		/// type, and Shielder adds a nested shield.
		/// </summary>
		static void RegisterEnemies()
		{
			var cube = Prefab(Obj("ShatterCube", typeof(Renderer), typeof(Rigidbody)));
			Resources.Register("Spider", Prefab(Enemy("Spider", typeof(EnemyAI), cube)));
			Resources.Register("Gunner", Prefab(Enemy("Gunner", typeof(RangedEnemyAI), cube)));
			var shielder = Enemy("Shielder", typeof(EnemyAI), cube);
			// Builds the nesting Shielder, then BubbleShield (PhotonView and BubbleShield), then a
			// Sphere renderer.
			Child(Child(shielder, "BubbleShield", typeof(PhotonView), typeof(BubbleShield)), "Sphere", typeof(Renderer));
			Resources.Register("Shielder", Prefab(shielder));
			// The shark skips Enemy, so it gets no FootstepHandler, Model relays or weak-spot
			// Head.
			var shark = Obj("Shark", typeof(PhotonView), typeof(Rigidbody), typeof(BoxCollider), typeof(SharkEnemyAI), typeof(BuffManager),
				typeof(ShieldManager), typeof(AudioSource), typeof(ShatterIntoCubes));
			// The shark's box is 2 x 2 x 6 with mass 40, against 1.5 x 1 x 1.5 and 10 for the
			// walkers.
			EnemyParts(shark, cube, new Vector3(2f, 2f, 6f), 40f);
			shark.rigidbody.useGravity = false;
			// Only the shark sets CubeCount; the walkers keep ShatterIntoCubes' own value.
			shark.GetComponent<ShatterIntoCubes>().CubeCount = 20;
			Child(shark, "Body", typeof(SkinnedMeshRenderer));
			Resources.Register("Shark", Prefab(shark));
		}

		static GameObject Enemy(string name, Type ai, GameObject cube)
		{
			var e = Obj(name, typeof(PhotonView), typeof(Rigidbody), typeof(BoxCollider), ai, typeof(BuffManager), typeof(ShieldManager),
				typeof(AudioSource), typeof(FootstepHandler), typeof(ShatterIntoCubes));
			EnemyParts(e, cube, new Vector3(1.5f, 1f, 1.5f), 10f);
			e.GetComponent<FootstepHandler>().FootStepSounds = Clips("Footstep");
			Child(e, "Model", typeof(Renderer), typeof(PassAttackUp), typeof(PassDieUp), typeof(PassFootStepUp));
			// Hits on this 0.3-radius sphere at (0, 0.5, 0.7) pass up through PassDamageUp with
			// DamageRatio 1.5.
			var head = Child(e, "Head", typeof(SphereCollider), typeof(PassDamageUp));
			head.tag = "Enemy";
			head.layer = LayerMask.NameToLayer("EnemySecondary");
			head.transform.localPosition = new Vector3(0f, 0.5f, 0.7f);
			head.GetComponent<SphereCollider>().radius = 0.3f;
			head.GetComponent<PassDamageUp>().DamageRatio = 1.5f;
			return e;
		}

		/// <summary>
		/// Requires e to already carry a BoxCollider, Rigidbody and ShatterIntoCubes, which both
		/// callers add. Otherwise GetComponent and rigidbody give null and these lines throw.
		/// </summary>
		static void EnemyParts(GameObject e, GameObject cube, Vector3 size, float mass)
		{
			e.tag = "Enemy";
			e.layer = LayerMask.NameToLayer("Enemies");
			e.GetComponent<BoxCollider>().size = size;
			e.rigidbody.mass = mass;
			e.GetComponent<ShatterIntoCubes>().Cube = cube;
			Child(e, "Buffs");
		}
	}
}
