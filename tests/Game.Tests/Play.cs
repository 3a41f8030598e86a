using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
	// Starts the game as the host does, with a fresh PlayerPrefs file, and plays the menus as a player would.
	public static class Play
	{
		public static Host.Game Start()
		{
			// Each start points PlayerPrefs at a new temp file, so no test reads preferences that
			// another wrote. The variable must be set before Reload, which then reads from the new
			// path.
			Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".txt"));
			PlayerPrefs.Reload();
			// Achievements unlocked by an earlier test in the same process would otherwise still
			// count as unlocked.
			StatsAndAchievements.Unlocked.Clear();
			return new Host.Game();
		}

		// Runs the command lines in turn; returns the screen after the last.
		public static string Run(Host.Game game, params string[] lines)
		{
			// With no lines the result is the empty string.
			string screen = "";
			foreach (var line in lines) screen = game.Command(line);
			return screen;
		}

		// Start, then Options -> Skip Tutorial, so that a new character goes straight into the city.
		public static Host.Game SkipTutorial()
		{
			var game = Start();
			Run(game, "click Options", "click Skip Tutorial", "click Return");
			return game;
		}

		// Single Player (-> Advanced Options where small: the City Size slider at its left end, the difficulty increase raised
		// `plus` hundreds) -> Continue -> New Character -> handle -> jack in, then frames until the city runs.
		public static Host.Game NewCharacter(string handle = "Tester", bool small = false, int plus = 0)
		{
			var game = SkipTutorial();
			game.Command("click Single Player");
			if (small)
			{
				var screen = game.Command("click Advanced Options");
				for (int i = 0; i < plus; i++) screen = game.Command("click  + ");
				var size = At(screen, "] City Size:", 1);
				// One unit inside the slider's left edge, which sets it to its minimum.
				game.Command("clickat " + (size.x + 1) + " " + size.center.y);
			}
			Run(game, "click Continue", "click New Character", "type " + handle, "click I'm ready to jack in!", "frames 50");
			return game;
		}

		// Levels the player up as the offline shift+F4 cheat does.
		public static void LevelUp(int times)
		{
			for (int i = 0; i < times; i++) GameStateMachine.instance.GetInventory().LevelUpOnce();
		}

		// The rect of the first recorded element whose line contains text, or of the element `after` lines below it.
		public static Rect At(string screen, string text, int after = 0)
		{
			var lines = screen.Split('\n');
			// An element line holds its rect as "[x,y wxh]". For example, "[0,0 1280x720]" splits
			// into 0, 0, 1280 and 720. When no line matches, FindIndex gives -1, so the line read
			// is `after` - 1.
			var v = lines[Array.FindIndex(lines, l => l.Contains(text)) + after].Split('[', ']')[1].Split(',', ' ', 'x').Select(float.Parse).ToArray();
			return new Rect(v[0], v[1], v[2], v[3]);
		}

		public static string Click(Rect r) { return "clickat " + r.center.x + " " + r.center.y; }

		// Clicks near the right end of the slider that follows the label starting with `label`; returns the screen.
		public static string SlideToMax(Host.Game game, string screen, string label)
		{
			var r = At(screen, "] " + label, 1);
			// One unit inside the right edge lands at or just under the maximum.
			return game.Command("clickat " + (r.xMax - 1) + " " + r.center.y);
		}
	}
}
