// The hacking prefabs: the links of LinkIndex (PrefabContainer.HackLink) from the player to the server being hacked, the
// sparks where the laser link hits, and the health powerup. The loot cube, info terminal, hologram and the End building's
// trigger are in Prefabs.cs.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static GameObject sparks;

		static void RegisterHacking()
		{
			Resources.Register("IcebreakerLink", Link<LinkController>("IcebreakerLink"));
			var laser = Link<LaserLinkController>("LaserbreakerLink");
			laser.GetComponent<LaserLinkController>().InFlightSound = Clip("Laser In Flight");
			Resources.Register("LaserbreakerLink", laser);
			var health = Prefab(Obj("HealthPowerup", typeof(BoxCollider), typeof(PhotonView)));
			health.GetComponent<BoxCollider>().isTrigger = true;
			health.layer = LayerMask.NameToLayer("Sensors");
			Child(health, "Body", typeof(Renderer)).transform.localScale = Vector3.one * 0.5f;
			Add<HealthPowerup>(health);
			Resources.Register("HealthPowerup", health);
			sparks = Prefab(Obj("Sparks", typeof(ParticleSystem)));
			// A renderer here is its unit box, so a building's top (BuildingManager's bounding box: the roof's loot cube and
			// trigger, the spawn point above it) is the cylinder renderer's: its collider reaches from the ground to there.
			var cylinder = (CapsuleCollider)((GameObject)Resources.Load("BuildingComponentCylinder", typeof(GameObject))).GetComponent(typeof(CapsuleCollider));
			cylinder.center = new Vector3(0f, -0.25f, 0f);
			cylinder.height = 1.5f;
		}

		static void HackingContainer(PrefabContainer p) { p.Sparks = sparks; }

		static GameObject Link<T>(string name) where T : LinkController
		{
			var g = Prefab(Obj(name, typeof(PhotonView), typeof(AudioSource)));
			foreach (var line in new[] { "Line1", "Line2", "RangeIndicator" }) Child(g, line, typeof(LineRenderer));
			Child(g, "Package", typeof(Renderer), typeof(AudioSource));
			if (typeof(T) == typeof(LaserLinkController)) Child(g, "DistortionBeam", typeof(Renderer));
			Add<T>(g);
			return g;
		}
	}
}
