/*
 * Drives the game end to end through a host that takes text commands ("click", "press", "type",
 * "frames", "quit") and returns the rendered screen as text, and then checks the game's objects
 * and stored preferences. Each test begins from a Play helper (Start, NewCharacter or
 * SkipTutorial). Tests reach the shared GameStateMachine singleton through the Inventory property,
 * so they depend on global state; the assembly attribute turns off parallel runs so no two tests
 * touch that state at once. Some tests point Application.dataPath at a temporary folder or change
 * the thread culture, and set them back at their end.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>
		/// Reads through the singleton on every use, so after a load or a restart it gives the
		/// current inventory rather than one taken at the start of the test.
		/// </summary>
		static InventoryControl Inventory { get { return GameStateMachine.instance.GetInventory(); } }

		[Fact]
		public void MainMenuShowsItsChoicesAndTheVersionCheckFailsQuietly()
		{
			var game = Play.Start();
			// Reads the menu's private version request by reflection and waits up to 200 × 50 ms =
			// 10 s for it to end, so the screen is checked after the version check has finished,
			// not while it is pending.
			var www = (WWW)typeof(MainMenuGUI).GetField("_versionWWW", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(UnityEngine.Object.FindObjectOfType<MainMenuGUI>());
			for (int i = 0; i < 200 && !www.isDone; i++) Thread.Sleep(50);
			game.Frames(5);
			var screen = game.Screen();
			// Each button appears in the screen text as "] label" followed by a newline. Carriage
			// returns are stripped first so the match holds with either line ending.
			foreach (var button in new[] { "Single Player", "Jack In (Multiplayer)", "Achievements", "Options", "About", "Mods", "Quit", "Version 0.4.500" })
				Assert.Contains("] " + button + "\n", screen.Replace("\r", ""));
			Assert.DoesNotContain("Update Available", screen);
			Assert.DoesNotContain("Error", screen);
		}

		[Fact]
		public void NewCharacterPlaysTheTutorialBuildingThenTheCityIsBuiltAroundIt()
		{
			var game = Play.Start();
			// Randomize Handle must fill the name: the pattern needs a non-space character after
			// the bracketed part of the TextField line.
			var screen = Play.Run(game, "click Single Player", "click Advanced Options", "click Continue", "click New Character", "click Randomize Handle");
			Assert.Matches(@"TextField \[[^\]]*\] \S", screen);
			screen = Play.Run(game, "click I'm ready to jack in!", "frames 50");
			Assert.Contains("right click on it to hack it", screen);
			foreach (var hud in new[] { "Location: (1,", "RAM: 30 / 30", "Health: 100 / 100", "Level: 0", "] Easy Target Manufacturers" }) Assert.Contains(hud, screen);
			var equipment = Inventory.Equipment;
			// Slots by index: 0 weapon, 1 icebreaker, 7 sprint, 8 jump.
			Assert.True(equipment[0] is Weapon && equipment[1] is Icebreaker && equipment[7] is Sprint && equipment[8] is Jump);
			// Assert.Single fails unless exactly one BuildingManager exists, and the cast fails
			// unless that one is the tutorial building, so the city is not built yet.
			var tutorial = (TutorialBuilding)Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)));
			// Hack it (right click) and shoot the enemies of its waves as they come, until it is hacked.
			var seen = new StringBuilder(game.Command("press Fire2"));
			// Each step turns the player's Head toward the nearest enemy and fires. A step with no
			// enemy only advances 10 frames so the next wave can appear. The loop stops after 1000
			// steps. Every command's screen is appended to seen, so tutorial messages that show
			// only briefly are still found.
			var head = GameStateMachine.instance.GetPlayer().Find("Head");
			for (int i = 0; i < 1000 && tutorial.GetState() != BuildingState.Dead; i++)
			{
				var enemy = UnityEngine.Object.FindObjectsOfType(typeof(EnemyAI)).Cast<EnemyAI>().OrderBy(e => Vector3.Distance(e.transform.position, head.position)).FirstOrDefault();
				if (enemy) head.LookAt(enemy.transform.position);
				seen.Append(game.Command(enemy ? "press Fire1" : "frames 10"));
			}
			foreach (var step in new[] { "Stay in range of the server", "Kill the remaining enemies", "the talent point you earned" }) Assert.Contains(step, seen.ToString());
			// Hacking the tutorial building takes the level from 0 to 1, which gives the talent
			// point spent below.
			Assert.Equal(1, Inventory.GetLevel());
			Assert.Equal(TutorialState.State4, TutorialGUI.instance.GetState());
			// Still a single building: the city is not made while the talent point is unspent.
			Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)));
			// The button label is " + " with a space on each side, hence the double space after
			// click.
			screen = Play.Run(game, "press Talents", "click  + ", "click Confirm Talents", "frames 50");
			Assert.Equal(0, Inventory.GetTalentPoints());
			Assert.Equal(TutorialState.Done, TutorialGUI.instance.GetState());
			Assert.DoesNotContain("the talent point you earned", screen);
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			Assert.Equal(9, UnityEngine.Object.FindObjectsOfType(typeof(Terrain)).Length);
			var buildings = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().ToList();
			Assert.True(buildings.Count > 20);
			Assert.All(buildings, b => Assert.False(string.IsNullOrEmpty(b.getName())));
			Assert.Contains(buildings, b => b is StoreBuilding);
			Assert.Contains(buildings, b => b is EndBuildingManager);
			// The city keeps clear of the tutorial building, in the zone around the start.
			Assert.All(buildings.Where(b => b != tutorial), b => Assert.True(b._plotRect.xMax <= -10 || b._plotRect.xMin >= 10 || b._plotRect.yMax <= -10 || b._plotRect.yMin >= 10));
		}

		[Fact]
		public void PathsGoAroundTheBuildingsOfTheCity()
		{
			Play.NewCharacter("Walker");
			// Behind the building nearest to the start, seen from the start.
			var building = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().OrderBy(b => b.transform.position.magnitude).First();
			// Steps outward along the line from the origin through the building, 5% farther each
			// time, up to twice as far, and takes the first walkable point. For a building at
			// (20,0,0) the candidates are 21, 22 and so on, so the target lies past the building.
			// First throws if no candidate is walkable.
			var target = Enumerable.Range(1, 100).Select(i => building.transform.position * (1f + 0.05f * i)).First(AStar.instance.IsWalkable);
			var path = AStar.instance.FindPath(Vector3.zero, target);
			Assert.Equal(target, path.Last());
			// Every point but the last must be walkable and consecutive points must be under 3
			// units apart, so the path cannot skip over a building.
			Assert.All(path.Take(path.Count - 1), p => Assert.True(AStar.instance.IsWalkable(p)));
			Assert.All(path.Zip(path.Skip(1)), s => Assert.True(Vector3.Distance(s.First, s.Second) < 3f));
		}

		[Fact]
		public void SavedCharacterComesBackWithItsLevelCreditsAndItemsAndCanBeDeleted()
		{
			var game = Play.NewCharacter("Neo");
			Inventory.LevelUpOnce();
			Inventory.AddCredits(100);
			Inventory.AddItem(ItemGenerator.CreateWeapon(RarityType.Rare, 5));
			string item = Inventory.MainInventory[0].getName();
			Play.Run(game, "press Menu", "click Save & Resume");
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			// Save & Resume writes the save under the PlayerData0 key and leaves the game running.
			Assert.NotEmpty(PlayerPrefs.GetString("PlayerData0", ""));
			var screen = Play.Run(game, "press Menu", "click Save & Quit", "click Yes", "click Single Player", "click Continue");
			Assert.Contains("Load Character: Neo", screen);
			Play.Run(game, "click Load Character: Neo", "frames 50");
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			Assert.Equal("Neo", GameStateMachine.instance.GetPlayer().name);
			Assert.Equal(1, Inventory.GetLevel());
			// The load must bring back exactly the credits the character held after the calls
			// above.
			Assert.Equal(105, Inventory.GetCredits());
			Assert.Equal(item, Inventory.MainInventory[0].getName());
			Assert.True(Inventory.Equipment[0] is Weapon && Inventory.Equipment[1] is Icebreaker);
			// X beside the saved character asks for confirmation. No keeps the save; X then Yes
			// deletes it, so the list then shows no saves.
			Play.Run(game, "press Menu", "click Save & Quit", "click Yes", "click Single Player", "click Continue", "click X");
			Assert.Contains("Load Character: Neo", Play.Run(game, "click No"));
			Assert.Contains("No Save Games Detected", Play.Run(game, "click X", "click Yes"));
		}

		[Fact]
		public void OptionsAreSavedAndReadBackFromTheMainMenuAndTheEscapeMenu()
		{
			var game = Play.Start();
			var screen = Play.Run(game, "click Options", "click Skip Tutorial");
			// Takes the slider's line after "] ", such as "Mouse Sensitivity X: value". The value
			// must have moved from 10 for the read-back below to mean anything.
			string sensitivity = Play.SlideToMax(game, screen, "Mouse Sensitivity X").Split('\n').First(l => l.Contains("] Mouse Sensitivity X")).Split("] ")[1];
			Assert.NotEqual("Mouse Sensitivity X: 10", sensitivity);
			Play.Run(game, "click Return");
			// Return writes the preferences to the file named by GAME_PLAYERPREFS, where the
			// toggle is stored as key, tab, 1.
			Assert.Contains("Skip Tutorial\t1", File.ReadAllText(Environment.GetEnvironmentVariable("GAME_PLAYERPREFS")));

			// Reopening Options from the main menu must show both values as they were read back.
			screen = game.Command("click Options");
			Assert.Contains("Skip Tutorial = on", screen);
			Assert.Contains(sensitivity, screen);
			// Skip Tutorial: the new character goes straight into the city.
			screen = Play.Run(game, "click Return", "click Single Player", "click Continue", "click New Character", "type Trinity", "click I'm ready to jack in!", "frames 50");
			Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TutorialBuilding)));
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			// Hardcore is set from the escape menu this time and is read back through
			// PlayerPrefsX.
			Play.Run(game, "press Menu", "click Options", "click Hardcore", "click Return");
			Assert.True(PlayerPrefsX.GetBool("Hardcore", false));
			Assert.Contains("Hardcore Mode / Permadeath / YOLO = on", Play.Run(game, "press Menu", "click Options"));
			// Windowed Mode is on by default: a resolution picked then keeps the window.
			Play.Run(game, "click Set Screen Resolution", "click 1280x720");
			Assert.False(Screen.fullScreen);
		}

		[Fact]
		public void AchievementsAndAboutOpenAndReturnAndAboutsLinksAreLogged()
		{
			var game = Play.Start();
			Assert.Contains("Locked</color> - Script Kiddie", game.Command("click Achievements"));
			// Unlocks the achievement directly. One frame later the open screen must no longer
			// list it as Locked. StatsAndAchievements records it by its enum name.
			AchievementManager.instance.Achieve(AchievementIndex.ScriptKiddie);
			Assert.Contains("ScriptKiddie", StatsAndAchievements.Unlocked);
			Assert.DoesNotContain("Locked</color> - Script Kiddie", game.Command("frames 1"));
			Assert.Contains("] Single Player", game.Command("click Return"));
			// The link is checked through the OpenURL log line in the screen text.
			Assert.Contains("log: OpenURL: http://www.studio.example/wiki", Play.Run(game, "click About", "click Click Here"));
			Assert.Contains("] Single Player", game.Command("click Return"));
		}

		[Fact]
		public void ModsFileChangesTheValuesItemsGetAndTheToggleIsKeptOverARestart()
		{
			// A new temporary data folder for each run, so no Mods folder exists at first and mod
			// files cannot carry over between runs.
			Application.dataPath = Path.Combine(Path.GetTempPath(), "game-tests-mods-" + Guid.NewGuid());
			var game = Play.SkipTutorial();
			Assert.Contains("Use Custom Unique Weapons - /Mods/unique_weapons.csv = on", Play.Run(game, "click Mods", "click Use Custom Payloads", "click Use Custom Unique Weapons"));
			Play.Run(game, "click Return", "quit");
			// A new host after quit: the toggle can only come back from the stored preferences.
			game = new Host.Game();
			Assert.Contains("Use Custom Unique Weapons - /Mods/unique_weapons.csv = on", game.Command("click Mods"));
			var screen = Play.Run(game, "click Return", "click Single Player", "click Continue", "click New Character", "type Modder", "click I'm ready to jack in!");
			// No payloads.csv exists yet, so the defaults stay and the first payload is the
			// default n00b Cannon.
			Assert.Contains("Custom payload values not found, using default.", screen);
			Assert.Equal("n00b Cannon", ItemValuesManager.instance.CustomPayloads[0].names[0]);
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Mods"));
			// Copies the header of the default file and adds one row, so Modded Gun becomes the
			// only custom payload once the character is loaded again.
			File.WriteAllText(Path.Combine(Application.dataPath, "Mods", "payloads.csv"), File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Data", "DefaultPayloadValues.csv"))[0] + "\nModded Gun,B,C,D,E,3,3,0.3,1,2,Laser,Laser,Laser,,,,,,\n");
			screen = Play.Run(game, "frames 50", "press Menu", "click Save & Quit", "click Yes", "click Single Player", "click Continue", "click Load Character: Modder");
			Assert.Contains("Using custom payload values:", screen);
			Assert.Equal("Modded Gun", ItemGenerator.CreatePayload(RarityType.Common, 1).name);
			Application.dataPath = Directory.GetCurrentDirectory();
		}

		[Fact]
		public void ValuesAreReadUnderACommaCultureAndAnUnknownModdedAffixIsSkipped()
		{
			Application.dataPath = Path.Combine(Path.GetTempPath(), "game-tests-mods-" + Guid.NewGuid());
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Mods"));
			// The unknown affix row comes first, so loading must skip it and still read the
			// HackSpeed row after it.
			File.WriteAllText(Path.Combine(Application.dataPath, "Mods", "affixes.csv"), "Affix,Base,Scale,Max,Variation,Rarity\nNoSuchAffix,1,1,1,1,1\nHackSpeed,5,5,100,0.2,1\n");
			// The clone uses a decimal comma and a dot for grouping while the data files write 0.3
			// and 0.2 with dots. The checks below pass only if parsing does not follow the current
			// culture.
			var culture = Thread.CurrentThread.CurrentCulture;
			var comma = (System.Globalization.CultureInfo)culture.Clone(); // as de-DE writes numbers
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			Thread.CurrentThread.CurrentCulture = comma;
			// The finally block sets back the culture and the data folder even when a command
			// fails.
			try { Play.Run(Play.SkipTutorial(), "click Mods", "click Use Custom Affixes", "click Return", "click Single Player", "click Continue", "click New Character", "type Neo", "click I'm ready to jack in!"); }
			finally { Thread.CurrentThread.CurrentCulture = culture; Application.dataPath = Directory.GetCurrentDirectory(); }
			// Checked after the culture is set back, on the values parsed while the comma culture
			// was active.
			Assert.Equal(0.3f, ItemValuesManager.instance.CustomPayloads[0].variation);
			Assert.Equal(0.2f, ((AffixAttribute)ItemValuesManager.instance.CustomAffixes[Affix.HackSpeed]).variation);
		}

		// The loader makes each saved item with its parameterless constructor: each such item has its Common values.
		[Fact]
		public void ItemsMadeWithoutArgumentsHaveTheirCommonValues()
		{
			Play.NewCharacter("Neo");
			Item[] items = { new Jetpack(), new InstantHeal(), new Scope(), new LennasInspection(), new Blink(), new Mod(), new DAM8350(),
				new Disc(), new Shotgun(), new Sniper(), new Frostbiter() };
			Assert.Equal(new[] { "Basic Jetpack", "Medkit", "Basic Scope", "Lenna's Inspection", "Basic Blink", "Grey Hat Modchip", "Rem's DAM-8350",
				"Data Disc", "n00b Cannon", "n00b Cannon", "Frostbiter" }, items.Select(i => i.getName()));
			// Each of the first five items uses some RAM.
			Assert.All(items.Take(5), i => Assert.True(i.getRamConsumed() > 0));
			Assert.Equal(0.5f, items[3].getCooldown()); // the scope's, under Lenna's
			// The Shotgun made without arguments fires more than one projectile.
			Assert.True(((Weapon)items[8]).getProjectileCount() > 1);
			Payload[] payloads = { new Payload(), new FireballPayload(), new FrostboltPayload(), new MissilePayload(), new PlasmaBallPayload(),
				new RailgunPayload(), new RainbowShotPayload(), new SlowboltPayload() };
			Assert.Equal(new[] { "n00b Cannon", "Fireball", "Icebolt", "Cybermissile", "Plasma Ball", "Piercegun", "Rainbow Bolt", "Chilling Bolt" }, payloads.Select(p => p.name));
			// Piercegun has a cooldown ratio of 2 and Rainbow Bolt 1.5.
			Assert.Equal(new[] { 2f, 1.5f }, new[] { payloads[5].cooldownRatio, payloads[6].cooldownRatio });
		}

		[Fact]
		public void QuitEndsTheProgramAfterOnApplicationQuitSavedThePreferences()
		{
			var game = Play.Start();
			game.Command("click Quit");
			// Quit sets Quitting on the host instead of ending the test process. The preferences
			// file must by then hold a Version entry.
			Assert.True(game.Quitting);
			Assert.Contains("Version", File.ReadAllText(Environment.GetEnvironmentVariable("GAME_PLAYERPREFS")));
		}
	}
}
