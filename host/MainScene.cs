// The "main" scene (MainMenuGUI.LoadMainLevel): the game's state machine, categories, managers, terrain and HUD.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Builds the "main" scene when EngineLoop loads it. It reads prefabs and fields
		/// (playerSave, menuPrefabs, shootingStar) that Register filled beforehand.
		/// </summary>
		static void MainLevel()
		{
			Obj("GameStateMachine", typeof(GameStateMachine));
			Obj("Temporary Objects", typeof(ParticleOff));
			Obj("Buildings", typeof(BuildingStatistics));
			Obj("Enemies");
			Obj("Players", typeof(PlayerListManager));
			Obj("AudioListener");
			PrefabContainerObject();
			var managers = Obj("Managers", typeof(DifficultyManager), typeof(SpawnManager));
			var abilities = Add<AbilityContainer>(managers);
			// AbilityIcons is sized from this list, so it gets six textures, one per name in the
			// same order.
			abilities.AbilityParticles = new[] { "Knockback", "Minion", "Mine", "SpiderMine", "InstantHeal", "EMP" };
			abilities.AbilityIcons = Texs(abilities.AbilityParticles.Length);
			var effects = Add<EffectContainer>(managers);
			// All three effect lists share one empty array.
			effects.EffectProjectiles = effects.EffectParticles = effects.EffectHelpers = new string[0];
			var values = Add<ItemValuesManager>(managers);
			// Each table is read from a CSV file at build time; a missing file makes
			// File.ReadAllText throw and stops the scene build.
			values.DefaultPayloadValues = Data("DefaultPayloadValues");
			values.DefaultUniquePayloadValues = Data("DefaultUniquePayloadValues");
			values.DefaultWeaponValues = Data("DefaultWeaponValues");
			values.DefaultUniqueWeaponValues = Data("DefaultUniqueWeaponValues");
			values.DefaultAbilityValues = Data("DefaultAbilityValues");
			values.DefaultAffixValues = Data("DefaultAffixValues");

			// One 256 x 256 tile (LotCreator's size) centred on the origin; TerrainManager adds the tiles around it.
			var ground = Obj("Terrain");
			ground.layer = LayerMask.NameToLayer("Ground");
			// Position -128 with size 256 puts the tile from -128 to 128 on x and z.
			// AStar.CreateTileGraph turns this position and size into its first walkable rect.
			ground.transform.position = new Vector3(-128f, 0f, -128f);
			var terrain = Add<Terrain>(ground);
			terrain.terrainData = new TerrainData { size = new Vector3(256f, 600f, 256f) };
			var tm = Add<TerrainManager>(new GameObject("TerrainManager"));
			tm.StartingTerrain = terrain;
			// These names match the prefabs registered in RegisterPrefabs. TutorialBuilding is not
			// listed here and is named through TutorialGUI.Building instead.
			tm.Buildings = new[] { "Building", "EndBuilding", "StoreBuilding", "JumpBuilding", "SwarmBuilding" };
			tm.PlayerSave = playerSave;
			tm.MainMenuObjectsToInstantiate = menuPrefabs;
			tm.SpawnShark = true;
			Obj("AStar", typeof(AStar));

			Obj("ChatGUI", typeof(PhotonView), typeof(ChatGUI));
			Obj("PlayerNetworkDamage", typeof(PhotonView), typeof(PlayerNetworkDamage));
			Obj("EnemyNetworkDamage", typeof(PhotonView), typeof(EnemyNetworkDamage));
			Obj("EnemySpawner", typeof(PhotonView), typeof(EnemySpawner));
			// OptionsGUI, AchievementsGUI and AboutGUI are added here as well as in the menu
			// scene, since each scene builds its own objects.
			var gui = Obj("GUI", typeof(LoadingLevel), typeof(InventoryGUI), typeof(ShopGUI), typeof(LevelingGUI), typeof(EscapeMenuGUI),
				typeof(GameOverGUI), typeof(EndGameGUI), typeof(InfoGUI), typeof(BuffGUI), typeof(FPSGUI), typeof(FloatingTextManager),
				typeof(PlayerListGUI), typeof(OptionsGUI), typeof(AchievementsGUI), typeof(AboutGUI));
			Add<TutorialGUI>(gui).Building = "TutorialBuilding";
			Add<HintGUI>(gui).HintSound = Clip("Hint");
			Add<DamageFlashManager>(gui).DamageDirectionTexture = Tex();
			var ram = Add<RamDisplay>(gui);
			ram.RAM_Bar_Texture = Tex();
			ram.HealthBarTexture = Tex();
			ram.HackBarTexture = Tex();
			// Creates one crosshair texture per CrosshairType value.
			Add<MouseoverGUI>(gui).CrosshairTexture = Texs(Count<CrosshairType>());

			// The sky of stars around the player; the shooting stars go off in photosensitive mode.
			var stars = Obj("StarField", typeof(Renderer), typeof(ParticleSystem));
			var swap = Add<PhotosensitiveModeTextureSwap>(stars);
			swap.NormalTexture = Tex();
			swap.PhotosensitiveTexture = Tex();
			Add<StarField>(stars);
			var flair = Obj("StarFieldFlair", typeof(Renderer), typeof(ParticleSystem), typeof(PhotosensitiveOff));
			Add<StarFieldFlair>(flair).particle = shootingStar;
		}

		/// <summary>
		/// Maps a name to BaseDirectory/Data/name.csv, for example DefaultWeaponValues to
		/// Data/DefaultWeaponValues.csv, and wraps the whole text in a TextAsset.
		/// </summary>
		static TextAsset Data(string name)
		{
			return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".csv")));
		}
	}
}
