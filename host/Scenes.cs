// The scenes and prefabs that Unity's editor held: built here from the game's own classes.
// Art and sound are blank placeholders; the inspector values are those the scripts need to run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// RegisterPrefabs has to run before RegisterHacking, which loads and reshapes the
		/// BuildingComponentCylinder prefab registered there.
		/// </summary>
		public static void Register()
		{
			RegisterPrefabs();
			EngineLoop.RegisterScene("MainMenu", MainMenu);
			EngineLoop.RegisterScene("main", MainLevel);
			RegisterHacking();
			RegisterCombat();
			RegisterEnemies();
			RegisterSocial();
		}

		/// <summary>
		/// Adds the components in the given order; with no types the object has only its transform.
		/// </summary>
		static GameObject Obj(string name, params Type[] comps)
		{
			var g = new GameObject(name);
			foreach (var t in comps) g.AddComponent(t);
			return g;
		}

		/// <summary>
		/// The child is made at the origin and then parented, so its world position stays where it
		/// was made.
		/// </summary>
		static GameObject Child(GameObject parent, string name, params Type[] comps)
		{
			var g = Obj(name, comps);
			g.transform.parent = parent.transform;
			return g;
		}

		static T Add<T>(GameObject g) where T : Component { return g.AddComponent<T>(); }
		static GameObject Prefab(GameObject g) { return EngineLoop.MakePrefab(g); }
		static AudioClip Clip(string name) { return new AudioClip(name, 60f); }
		static AudioClip[] Clips(string name) { return new[] { Clip(name) }; }
		static Texture2D Tex() { return new Texture2D(1, 1); }
		/// <summary>
		/// Fills an array of n 1 x 1 textures; n = 0 gives an empty array.
		/// </summary>
		static Texture2D[] Texs(int n) { var a = new Texture2D[n]; for (int i = 0; i < n; i++) a[i] = Tex(); return a; }
		/// <summary>
		/// Counts an enum's values; for BuffEnum it gives 5.
		/// </summary>
		static int Count<E>() { return Enum.GetValues(typeof(E)).Length; }

		// The main menu's singletons that live on through the level loads (DontDestroyOnLoad); TerrainManager makes them
		// from prefabs when "main" starts without the menu.
		static GameObject MusicPlayerObject()
		{
			var g = Obj("MusicPlayer", typeof(AudioSource));
			var m = Add<MusicPlayer>(g);
			m.MenuMusic = Clips("Menu Music");
			m.JackingInMusic = Clips("Jacking In Music");
			m.StandardGameMusic = Clips("Standard Game Music");
			m.HackMusic = Clips("Hack Music");
			m.SharkMusic = Clips("Shark Music");
			m.Klaxons = Clips("Klaxon");
			m.GameOverMusic = Clips("Game Over Music");
			return g;
		}

		static GameObject AchievementManagerObject()
		{
			var a = Add<AchievementManager>(new GameObject("AchievementManager"));
			// Each entry is "Name|Description", split at the '|'. That gives 2 + 10 difficulty
			// entries + 21 = 33, so names, descriptions and icons all have 33 items in the same
			// order.
			var l = new List<string> { "Jacking In|Join a network game", "Script Kiddie|Hack a server" };
			// The loop writes, for example, "Hack Difficulty 50|Hack a server of difficulty 50 or
			// more".
			foreach (var d in new[] { 50, 100, 250, 400, 750, 1000, 2000, 3000, 4000, 5000 })
				l.Add("Hack Difficulty " + d + "|Hack a server of difficulty " + d + " or more");
			l.AddRange(new[] { "Pipelining|Run five hacks at once", "Unique|Pick up a unique item", "PayPal|Spend 100000 credits at once",
				"Millionaire|Hold a million credits", "Flatline|Finish a hack with less than 5% health", "Edgerunner|Finish a hack out of range",
				"Punchthrough|Hit seven enemies with one railgun shot", "Shocking|Hit 25 targets with one EMP", "Boosh|Hit ten enemies with one mine",
				"Iced Ice Baby|Freeze an enemy", "Impossible|Reach a DPS over 9000", "Spam|Hack a swarm server", "Smash The State|Hack a store",
				"Total Dominance|Hack every server in the city", "Corporate Ladder|Reach the roof of Finality, Incorporated",
				"LAN Party|Play in a game of four", "Fin|Hack Finality, Incorporated", "FinFin|Hack Finality, Incorporated at difficulty 5500",
				"Jumping The Shark|Jump over the S.H.A.R.K.", "SCRED|Destroy the S.H.A.R.K.", "Humble Beginnings|A secret" });
			a.AchievementNames = l.ConvertAll(x => x.Split('|')[0]).ToArray();
			a.AchievementDescriptions = l.ConvertAll(x => x.Split('|')[1]).ToArray();
			a.AchievementIcons = Texs(l.Count);
			return a.gameObject;
		}

		static GameObject[] MenuSingletons()
		{
			// Builds fresh objects on every call. The menu scene keeps them live, and
			// RegisterPrefabs turns one set into menuPrefabs.
			return new[] { MusicPlayerObject(), Obj("AchievementSaveManager", typeof(AchievementSaveManager)), AchievementManagerObject() };
		}

		static void PrefabContainerObject()
		{
			// Every scene that calls this gets its own container. The three *Container calls at
			// the end copy fields set by RegisterCombat, RegisterSocial and RegisterHacking.
			var p = Add<PrefabContainer>(new GameObject("PrefabContainer"));
			p.Payloads = Enum.GetNames(typeof(PayloadIndex));
			p.Powerups = new[] { "LootCube" };
			p.HackLink = new[] { "IcebreakerLink", "LaserbreakerLink" };
			p.Hologram = hologram;
			p.FloatingText = floatingText;
			// Unlike the other particles, this effect is a new prefab each time a container is
			// built.
			p.EndGameExplosionEffect = Particle("EndGameExplosion");
			p.HackedBuildingMaterial = new Material();
			p.PremiumLaserSounds = new[] { Clip("Laser Sound"), Clip("Railgun Sound") };
			p.BuildingHackedSound = Clip("Building Hacked");
			p.InventoryMoveSound = Clip("Inventory Move");
			p.GUIErrorSound = Clip("GUI Error");
			p.CoinSound = Clip("Coin");
			p.LevelUpSound = Clip("Level Up");
			p.PlayerDamagedSound = Clip("Player Damaged");
			p.PackageSound = Clip("Package");
			p.ExplosionSound = Clip("Explosion");
			p.ClickSound = Clip("Click");
			p.DeleteSound = Clip("Delete");
			p.EnemySpawnSound = Clip("Enemy Spawn");
			p.AchievementUnlockedSound = Clip("Achievement Unlocked");
			p.EMPSound = Clip("EMP");
			// Creates one icon texture per IconIndex value.
			p.Icons = Texs(Count<IconIndex>());
			p.DamageFlashTexture = Tex();
			p.CooldownOverlayTexture = Tex();
			p.SolidSkin = new GUISkin();
			CombatContainer(p);
			SocialContainer(p);
			HackingContainer(p);
		}
	}
}
