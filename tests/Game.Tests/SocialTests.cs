/*
 * Covers chat, hints, the HUD and online rooms by playing through the menus with Host.Game
 * commands and reading the recorded screen text, where each drawn element is a line with its rect
 * in brackets. Offline tests start with Play.NewCharacter in a small city; online tests start from
 * Play.Start and go through Online, which creates a Photon room and enters the city. Count, Hurt
 * and Inventory act on the current game.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SocialTests
	{
		static InventoryControl Inventory { get { return GameStateMachine.instance.GetInventory(); } }
		/// <summary>
		/// Counts matching lines, not occurrences, so two matches on one line count once.
		/// </summary>
		static int Count(string screen, string text) { return screen.Split('\n').Count(l => l.Contains(text)); }
		/// <summary>
		/// The damage source view id is −1.
		/// </summary>
		static void Hurt(float damage) { Inventory.SendMessage("TakeDamage", new DamagePacket(damage, -1)); }

		// Jack In -> New Public Game (with the advanced options' name, password and +100 difficulty when a name is given) -> into the city.
		static string Online(Host.Game game, string room = null, string password = null)
		{
			var screen = Play.Run(game, "click Jack In");
			if (room != null)
			{
				screen = Play.Run(game, "click Advanced Options", "type " + room);
				// The element one line below the Password label is the field; it is clicked, then
				// the password is typed.
				screen = Play.Run(game, Play.Click(Play.At(screen, "] Password:", 1)), "type " + password);
				// Uses the screen read before the password was typed; the element three lines
				// below the Difficulty Increase label gives the +100 that the room test expects.
				Play.Run(game, Play.Click(Play.At(screen, "] Difficulty Increase", 3)));
			}
			return Play.Run(game, "click New Public Game", "click New Character", "type Neo", "click I'm ready to jack in!", "frames 50");
		}

		[Fact]
		public void ChatShowsTheLineAndSpawnsTheCheatItemOffline()
		{
			var game = Play.NewCharacter("Neo", true);
			var screen = Play.Run(game, "press Chat", "type hello all", "press return");
			Assert.Contains("] Neo: hello all", screen);
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			// Sending an empty line adds no chat line, so only one "] Neo:" line remains.
			Assert.Equal(1, Count(Play.Run(game, "press Chat", "press return"), "] Neo:"));
			screen = Play.Run(game, "press Chat", "type BI_KOKINATOR", "click Send");
			Assert.Contains("] Spawned The Kokinator", screen);
			Assert.Contains(Inventory.MainInventory, i => i is Kokinator);
		}

		[Fact]
		public void HintsShowOnceEachCloseWithXAndStayHiddenWhenOff()
		{
			var game = Play.NewCharacter("Neo", true);
			Play.Run(game, "press Chat", "type BI_KOKINATOR", "press return", "hold left shift", "press F4", "press F4", "release left shift");
			// RAM is overdrawn twice and the player is killed, so the item, level-up, RAM and
			// death hints can all appear in the same two frames.
			Inventory.SubRAM(Inventory.GetMaxRAM() + 1);
			Inventory.SubRAM(Inventory.GetMaxRAM() + 1);
			Hurt(1000);
			var screen = Play.Run(game, "frames 2");
			foreach (var hint in new[] { "You found an item!", "You've grown stronger!", "programs use RAM", "You died!" })
				Assert.Equal(1, Count(screen, hint));
			int hints = Count(screen, "Protip");
			// Clicking x closes exactly one Protip.
			Assert.Equal(hints - 1, Count(Play.Run(game, "click x"), "Protip"));

			game = Play.NewCharacter("Neo", true);
			Play.Run(game, "press Menu", "click Options", "click Display Hints", "click Return", "press Chat", "type BI_KOKINATOR", "press return");
			// With Display Hints turned off, picking up an item shows no Protip at all.
			Assert.Equal(0, Count(Play.Run(game, "press Chat"), "Protip"));
		}

		[Fact]
		public void HudFollowsThePlayerAndNamesTheStoreUnderTheCrosshair()
		{
			var game = Play.NewCharacter("Neo", true);
			var screen = game.Screen();
			foreach (var box in new[] { "] Location: (", "] RAM: 30 / 30", "] Health: 100 / 100", "] Level: 0    Experience: 0 / 200" })
				Assert.Contains(box, screen);
			Hurt(10);
			screen = Play.Run(game, "frames 1");
			Assert.Contains("] Health: 90 / 100", screen);
			PlayerPrefs.SetInt("UI_Scale", 1);
			// At UI_Scale 1 the Location box is 110 wide.
			Assert.Equal(110, Play.At(Play.Run(game, "frames 1"), "] Location: (").width);
			// Checks the screen from before the scale change.
			Assert.Contains("DrawTexture [0,0 1280x720]", screen);
			Assert.DoesNotContain("] RAM:", Play.Run(game, "press F1"));
			// F1 hides the HUD and a second press shows it again.
			Assert.Contains("] RAM:", Play.Run(game, "press F1"));
			Assert.Contains("] FPS: ", Play.Run(game, "press F3", "frames 30"));

			var store = ((Collider)UnityEngine.Object.FindObjectOfType<StoreBuilding>().GetComponentInChildren(typeof(Collider))).bounds;
			var player = GameStateMachine.instance.GetPlayer();
			// The player is backed off one metre beyond the half-diagonal of the store's box,
			// minus the head's offset, so the crosshair lies on the store.
			player.position = store.center - player.forward * (store.extents.magnitude + 1f) - player.Find("Head").localPosition;
			Assert.Contains("\\nLeft click to shop!", Play.Run(game, "frames 1"));
		}

		[Fact]
		public void JackInCreatesTheRoomListsItAndAsksItsPassword()
		{
			var game = Play.Start();
			Online(game, "Den", "pw");
			Assert.Equal("Den", PhotonNetwork.room.name);
			Assert.Equal(5, PhotonNetwork.room.maxPlayers);
			// The +100 chosen in Online is stored as a room property.
			Assert.Equal(100, PhotonNetwork.room.customProperties["HackDifficultyIncrease"]);
			var screen = Play.Run(game, "press Menu", "click Save & Quit", "click Yes", "click Jack In");
			Assert.Contains("] Join Game: Den 0/5 <PRIVATE> [+100]", screen);
			// The password must not appear among the listed room's properties.
			Assert.DoesNotContain("pw", PhotonNetwork.GetRoomList().Single().customProperties.Values.Cast<object>());
			screen = Play.Run(game, "click Join Game", "type xx", "click Go");
			Assert.Contains("] Select or Create a Game", screen);
			// The two backspaces erase the wrong "xx" before "pw" is typed.
			screen = Play.Run(game, "click Join Game", "type \b\bpw", "click Go");
			Assert.Contains("] Select or Create a Character", screen);
			Play.Run(game, "click Load Character: Neo", "frames 50");
			Assert.Equal("Den", PhotonNetwork.room.name);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)));
			screen = Play.Run(game, "press Menu", "click Save & Quit", "click Yes", "click Jack In", "click Choose Server", "click Asia");
			Assert.Contains("] No Public Games Detected", screen);
			Assert.Contains("Switched to cloud server region: Asia", screen);
			Assert.Contains("] Single Player", Play.Run(game, "click Return"));
			// Returning to the main menu disconnects from Photon.
			Assert.Equal(PeerState.Disconnected, PhotonNetwork.connectionStateDetailed);
		}

		[Fact]
		public void PlayerListShowsTheOnlineHackersAndClosesOnMenu()
		{
			var game = Play.Start();
			Online(game);
			var screen = Play.Run(game, "hold Player List", "frames 2");
			Assert.Contains("] Online Hackers", screen);
			Assert.Contains("] Players: 1/5", screen);
			Assert.Contains("] <color=cyan>[Host] Neo</color>", screen);
			// Online was called without a name, so no difficulty increase is shown.
			Assert.DoesNotContain("Difficulty: +", screen);
			screen = Play.Run(game, "press Menu");
			Assert.DoesNotContain("Online Hackers", screen);
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
		}
	}
}
