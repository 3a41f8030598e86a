using System;
using System.IO;
using UnityEngine;

namespace Game.Tests
{
	// Starts the game as the host does, with a fresh PlayerPrefs file, and plays the menus as a player would.
	public static class Play
	{
		public static Host.Game Start()
		{
			Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid() + ".txt"));
			PlayerPrefs.Reload();
			StatsAndAchievements.Unlocked.Clear();
			return new Host.Game();
		}

		// Runs the command lines in turn; returns the screen after the last.
		public static string Run(Host.Game game, params string[] lines)
		{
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

		// Single Player -> Continue -> New Character -> handle -> jack in, then frames until the city runs.
		public static Host.Game NewCharacter(string handle = "Tester")
		{
			var game = SkipTutorial();
			Run(game, "click Single Player", "click Continue", "click New Character", "type " + handle, "click I'm ready to jack in!");
			game.Frames(50);
			return game;
		}
	}
}
