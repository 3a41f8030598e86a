// Combat's prefabs: each PayloadIndex's projectile with its manager, the slowing beam, the mines, the EMP, the heals,
// the buff particles, bullet hole and hit sparks. Art and sound are blank placeholders.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Holds one particle prefab per ParticleIndex name, in the order Enum.GetNames returns
		/// them (by value). CombatContainer copies the array into each PrefabContainer.
		/// </summary>
		static GameObject[] buffParticles;
		static GameObject bulletHole, healObject;

		/// <summary>
		/// Fills the fields that CombatContainer copies and registers every projectile, mine and
		/// EMP under the name it is loaded by. The hit particles spark and boom are each built once
		/// and shared by several shots and both mines.
		/// </summary>
		static void RegisterCombat()
		{
			buffParticles = Array.ConvertAll(Enum.GetNames(typeof(ParticleIndex)), Particle);
			// The bullet hole's root is a bare object with only a renderer Quad under it, so it is
			// built without Obj.
			var hole = new GameObject("BulletHole");
			Child(hole, "Quad", typeof(Renderer));
			bulletHole = Prefab(hole);
			healObject = Prefab(Obj("HealObject", typeof(ParticleSystem), typeof(HealObject)));
			Resources.Register("InstantHeal", Particle("InstantHeal"));
			GameObject spark = Particle("HitParticle"), boom = Particle("Explosion");
			Shot<LaserManager>("Laser", spark, true);
			Shot<MissileManager>("Fireball", boom, false);
			Shot<SlowboltManager>("Frostbolt", spark, false);
			Shot<MissileManager>("Missile", boom, false);
			Shot<PlasmaBallManager>("PlasmaBall", spark, false);
			// The params parts add two extra renderer children, Capsule1 and Capsule2, to the
			// Railgun only.
			Shot<RailgunManager>("Railgun", spark, true, "Capsule1", "Capsule2");
			Shot<LaserManager>("RainbowShot", spark, false);
			Shot<SlowboltManager>("Slowbolt", spark, false);
			Shot<LaserManager>("Hammer", boom, true);
			Shot<DiscManager>("Disc", spark, false);
			// Shot returns the manager it added, so the two beams' hum can be set after they are
			// registered. The where-constraint requires both beam types to derive from
			// LaserManager.
			foreach (var beam in new[] { Shot<LasgunLaser>("LasgunLaser", spark, true, "Quad"), Shot<SlowingLasgunLaser>("SlowingLasgunLaser", spark, true, "Quad") })
				beam.InFlightSound = Clip("Lasgun Hum");
			foreach (var name in new[] { "Mine", "SpiderMine" })
			{
				var mine = Obj(name, typeof(PhotonView), typeof(AudioSource));
				// The mine's only collider sits on this 0.3-scaled Cube tagged "Effect". The
				// Sphere child has a renderer only.
				var cube = Child(mine, "Cube", typeof(Renderer), typeof(BoxCollider));
				cube.tag = "Effect";
				cube.transform.localScale = Vector3.one * 0.3f;
				Child(mine, "Sphere", typeof(Renderer));
				Add<MineManager>(mine).ExplosionParticle = boom;
				Resources.Register(name, Prefab(mine));
			}
			var emp = Obj("EMP", typeof(PhotonView), typeof(LineRenderer), typeof(Light), typeof(AudioSource), typeof(EMPManager));
			foreach (var part in new[] { "DistortionHorizontal", "DistortionVerticalForward", "DistortionVerticalRight", "DistortionSphere" })
				Child(emp, part, typeof(Renderer));
			Resources.Register("EMP", Prefab(emp));
		}

		// PrefabContainerObject's combat fields.
		static void CombatContainer(PrefabContainer p)
		{
			p.Particles = buffParticles;
			p.BulletHole = bulletHole;
			p.Heal = healObject;
		}

		/// <summary>
		/// Builds a named object with a particle system and renderer and returns the prefab made
		/// from it. RegisterCombat passes it as a converter over the ParticleIndex names.
		/// </summary>
		static GameObject Particle(string name) { return Prefab(Obj(name, typeof(ParticleSystem), typeof(Renderer))); }

		// A projectile flies by raycasts, so it has no collider; PlasmaBall turns its own renderer's texture.
		static T Shot<T>(string name, GameObject hit, bool holes, params string[] parts) where T : LaserManager
		{
			var g = Obj(name, typeof(PhotonView), typeof(AudioSource), typeof(Renderer));
			g.layer = LayerMask.NameToLayer("Projectiles");
			foreach (var part in parts) Child(g, part, typeof(Renderer));
			var m = Add<T>(g);
			m.HitParticle = hit;
			m.SpawnBulletHoles = holes;
			Resources.Register(name, Prefab(g));
			return m;
		}
	}
}
