/*
 * Drives Game from the console, echoing each input line with "> " and printing its screen; when
 * input ends without quitting, it sends quit.
 */
using System;

namespace Host
{
	public static class Program
	{
		public static void Main()
		{
			var game = new Game();
			Console.Write(game.Screen());
			string line;
			while (!game.Quitting && (line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				Console.Write(game.Command(line));
			}
			if (!game.Quitting) game.Command("quit");
			Console.Write(game.Screen());
		}
	}
}
