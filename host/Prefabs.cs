// The prefabs: registered under the names the code loads them by (Resources.Load, PhotonNetwork.Instantiate), or held
// by the scenes' fields. Projectiles, links, effects and enemies come with the issues that spawn them.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static GameObject hologram, floatingText, glowglobe, shootingStar, playerSave;
		static GameObject[] menuPrefabs;

		static void RegisterPrefabs()
		{
			hologram = Prefab(Obj("Hologram", typeof(Renderer)));
			floatingText = Prefab(Obj("FloatingText", typeof(GUIText), typeof(FloatingText)));
			glowglobe = Prefab(Obj("GlowGlobe", typeof(Renderer)));
			shootingStar = Prefab(Obj("ShootingStar", typeof(Renderer), typeof(ParticleSystem)));
			playerSave = Prefab(Obj("PlayerSaveManager", typeof(PlayerSaveManager)));
			menuPrefabs = Array.ConvertAll(MenuSingletons(), Prefab);
			Resources.Register("Player", Player());
			Resources.Register("LootCube", LootCube());
			var spawnPoint = new GameObject("SpawnPoint");
			Child(spawnPoint, "Quad", typeof(Renderer));
			Resources.Register("SpawnPoint", Prefab(spawnPoint));
			Resources.Register("BuildingComponentCube", Part("BuildingComponentCube", typeof(BoxCollider)));
			Resources.Register("BuildingComponentCylinder", Part("BuildingComponentCylinder", typeof(CapsuleCollider)));
			var terminal = Prefab(InfoTerminal());
			Resources.Register("Building", Building<BuildingManager>("Building", terminal));
			Resources.Register("StoreBuilding", Building<StoreBuilding>("StoreBuilding", terminal));
			Resources.Register("SwarmBuilding", Building<SwarmBuildingManager>("SwarmBuilding", terminal));
			Resources.Register("TutorialBuilding", Building<TutorialBuilding>("TutorialBuilding", terminal));
			var end = Building<EndBuildingManager>("EndBuilding", terminal);
			var trigger = Child(end, "AchievementTrigger", typeof(BoxCollider), typeof(AchievementTriggerZone));
			trigger.GetComponent<BoxCollider>().isTrigger = true;
			trigger.layer = LayerMask.NameToLayer("Sensors");
			Resources.Register("EndBuilding", end);
			// A tower to climb by jumping: its pieces are made here, not by CreateRectBuildingGeometry.
			var jump = Building<JumpBuildingManager>("JumpBuilding", terminal);
			for (int i = 0; i < 4; i++)
			{
				var step = Piece("BuildingComponent", typeof(BoxCollider));
				step.transform.parent = jump.transform;
				step.transform.localScale = new Vector3(4f, 4f + 6f * i, 4f);
				step.transform.localPosition = new Vector3(i == 3 ? 0f : 6f * (i - 1), 2f + 3f * i, i == 3 ? 0f : 6f);
			}
			Resources.Register("JumpBuilding", jump);
		}

		// The local player: moved by CharacterMotor, looked around by MouseLook (body X, head Y), seen through Head/Main Camera.
		static GameObject Player()
		{
			var p = Obj("Player", typeof(PhotonView), typeof(CharacterController), typeof(CharacterMotor), typeof(InventoryControl),
				typeof(BuffManager), typeof(PlayerInputControl), typeof(FPSInputController), typeof(MouseLook), typeof(MouseOptions),
				typeof(NetworkSyncPosition), typeof(AbilitiesManager));
			p.tag = "Player";
			p.layer = LayerMask.NameToLayer("Players");
			var head = Child(p, "Head", typeof(MouseLook), typeof(AudioSource));
			var camera = Child(head, "Main Camera", typeof(Camera), typeof(CameraShakeManager), typeof(SoundManager), typeof(CameraOptions));
			camera.tag = "MainCamera";
			Child(camera, "WeaponSlot").transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
			Child(head, "Face", typeof(Renderer));
			// Raised after its children are made: parenting keeps the world position, so they sit at the head.
			head.transform.localPosition = new Vector3(0f, 0.8f, 0f);
			Child(p, "Graphics", typeof(Renderer));
			Child(p, "Buffs");
			// The mouse looks turn on for the local player only.
			var looks = Array.ConvertAll(new[] { p, head }, g => (MonoBehaviour)g.GetComponent<MouseLook>());
			foreach (var l in looks) l.enabled = false;
			Add<EnableIfLocal>(p).ScriptsToEnable = looks;
			return Prefab(p);
		}

		static GameObject LootCube()
		{
			var cube = Obj("LootCube", typeof(BoxCollider), typeof(LootCubeManager));
			cube.GetComponent<BoxCollider>().isTrigger = true;
			cube.layer = LayerMask.NameToLayer("Sensors");
			Child(cube, "Body", typeof(Renderer)).transform.localScale = Vector3.one * 0.5f;
			return Prefab(cube);
		}

		// A piece of a building: a unit block scaled by the building, that the icebreaker and the mouse aim at.
		static GameObject Piece(string name, Type collider)
		{
			var g = Obj(name, typeof(Renderer), collider);
			g.tag = "Hackable";
			g.layer = LayerMask.NameToLayer("Buildings");
			return g;
		}

		static GameObject Part(string name, Type collider) { return Prefab(Piece(name, collider)); }

		static GameObject InfoTerminal()
		{
			var t = Piece("InfoTerminal", typeof(BoxCollider));
			Add<InfoTerminalManager>(t);
			t.transform.localScale = new Vector3(1f, 2f, 1f);
			Child(t, "Screen", typeof(Renderer));
			return t;
		}

		static GameObject Building<T>(string name, GameObject terminal) where T : BuildingManager
		{
			var g = Obj(name, typeof(PhotonView), typeof(AudioSource));
			g.layer = LayerMask.NameToLayer("Buildings");
			var b = Add<T>(g);
			b.BuildingComponents = new[] { "BuildingComponentCube", "BuildingComponentCylinder" };
			b.InfoTerminal = terminal;
			b.AmbientSounds = Clips("Server Ambience");
			Add<MeshMerger>(g).enabled = false;
			return Prefab(g);
		}
	}
}
