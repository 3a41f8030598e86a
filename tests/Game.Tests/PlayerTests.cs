/*
 * Checks the player's controls after Play.NewCharacter puts a fresh character in the city: mouse
 * look, walking, jumping, sprinting, movement and view items, and camera options. Input goes
 * either through host commands or straight through Input.SetAxis via Axis. Each test advances
 * frames with game.Frames before reading the player transform, the camera's field of view or
 * inventory RAM. Equip adds an item and then moves inventory slot 0 into an equipment slot, so it
 * expects the added item to be at index 0.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The player's look, moves and movement items, played from the start in the city.
	public class PlayerTests
	{
		static Transform Player { get { return GameStateMachine.instance.GetPlayer(); } }
		static InventoryControl Inventory { get { return GameStateMachine.instance.GetInventory(); } }
		static float Fov { get { return Camera.main.fieldOfView; } }

		// Gives the item as the chat cheat does, then moves it onto the slot as the inventory window does.
		static T Equip<T>(T item, EquipmentSlot slot) where T : Item
		{
			Inventory.AddItem(item);
			// Picks up slot 0, so this works only when the item just added sits at index 0; the
			// assert fails the test if equipping is refused.
			Assert.True(Inventory.EquipItem(Inventory.PickUpInventoryItem(0), slot, new ItemPosition(ItemOrigin.Inventory, 0)));
			return item;
		}

		static void Axis(Host.Game game, string axis, float value, int frames)
		{
			Input.SetAxis(axis, value);
			game.Frames(frames);
			// The axis is reset so later frames do not keep turning or walking.
			Input.SetAxis(axis, 0f);
		}

		[Fact]
		public void MouseTurnsPlayerAndHead_InvertOption_NotWhilePaused()
		{
			var game = Play.NewCharacter("Neo");
			var head = Player.Find("Head");
			Axis(game, "Mouse X", 1f, 9);
			// Nine frames at Mouse X 1 turn the body 90°, which is 10° per frame.
			Assert.Equal(90f, Player.eulerAngles.y, 1);
			Axis(game, "Mouse Y", 1f, 3);
			// Three frames at Mouse Y 1 tilt the head to 330°, that is −30° or 10° per frame.
			Assert.Equal(330f, head.localRotation.eulerAngles.x, 1);
			game.Command("press Menu");
			game.Command("click Options");
			game.Command("click Invert Mouse Horizontal");
			Axis(game, "Mouse X", 1f, 9);
			// With the menu open the yaw stays at 90° despite nine frames of input.
			Assert.Equal(90f, Player.eulerAngles.y, 1);
			game.Command("click Return");
			Axis(game, "Mouse X", 1f, 3);
			// After Return the inverted horizontal axis turns the same input the other way: 90° −
			// 3 × 10° = 60°.
			Assert.Equal(60f, Player.eulerAngles.y, 1);
		}

		[Fact]
		public void AxesWalkThePlayer_NotWhilePaused()
		{
			var game = Play.NewCharacter("Neo");
			game.Command("axis Vertical 1");
			// Fifty frames of forward input move the player to z = 7.
			Assert.Contains("Location: (1,1,7)", game.Command("frames 50"));
			game.Command("press Menu");
			game.Frames(50);
			// While paused, fifty frames leave z unchanged.
			Assert.Equal(7f, Player.position.z, 0);
			// West of the first tile (x from -128 to 128), the tiles around the player's own are made.
			game.Command("press Menu");
			Player.position = new Vector3(-200f, 1f, 1f);
			game.Frames(2);
			// Within two frames of the move, a terrain with its origin at x = −640 must exist.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Terrain)), t => ((Terrain)t).transform.position.x == -640f);
		}

		[Fact]
		public void JumpLeavesTheGroundAndLands_RamReturned_RefusedInTheAir()
		{
			var game = Play.NewCharacter("Neo");
			float ground = Player.position.y, ram = Inventory.GetRAM();
			game.Command("hold Jump");
			game.Frames(10);
			Assert.True(Player.position.y > ground + 0.5f);
			// Holding Jump costs exactly 1 RAM.
			Assert.Equal(1f, ram - Inventory.GetRAM());
			game.Command("release Jump");
			game.Command("press Jump");
			// A second press while airborne costs nothing more.
			Assert.Equal(1f, ram - Inventory.GetRAM());
			game.Frames(60);
			Assert.Equal(ground, Player.position.y, 2);
			// The RAM comes back by the time the player has landed.
			Assert.Equal(ram, Inventory.GetRAM());
		}

		[Fact]
		public void ChargeJumpGoesHigherTheLongerItIsHeld()
		{
			var game = Play.NewCharacter("Neo");
			var jump = Equip(new ChargeJump(RarityType.Common, 1), EquipmentSlot.Space);
			float ground = Player.position.y, ram = Inventory.GetRAM(), top = ground;
			game.Command("hold Jump");
			game.Frames(30);
			// Thirty frames of holding cost three times the item's RAM consumption.
			Assert.Equal(3 * jump.getRamConsumed(), ram - Inventory.GetRAM());
			game.Command("release Jump");
			for (int i = 0; i < 100; i++) { game.Frames(1); top = Mathf.Max(top, Player.position.y); }
			// The peak, tracked over 100 frames, is three times the item's effect above ground,
			// compared to zero decimals.
			Assert.Equal(ground + 3 * jump.getEffect(), top, 0);
			Assert.Equal(ground, Player.position.y, 2);
			Assert.Equal(ram, Inventory.GetRAM());
		}

		[Fact]
		public void JetpackPushesUpAndHeatsUp_RamGrowsWithHeat()
		{
			var game = Play.NewCharacter("Neo");
			var jetpack = Equip(new Jetpack(RarityType.Common, 1), EquipmentSlot.Space);
			float ground = Player.position.y;
			// The tooltip reports 2% RAM when cold and 4% once heat exceeds 2 after thirty frames
			// of thrust.
			Assert.Contains("RAM used: 2%", jetpack.ToolTip());
			game.Command("hold Jump");
			game.Frames(30);
			Assert.True(Player.position.y > ground + 5f);
			Assert.True(Player.GetComponent<JetpackHelper>().GetHeat() > 2f);
			Assert.Contains("RAM used: 4%", jetpack.ToolTip());
		}

		[Fact]
		public void SprintIsFasterWhileHeld_BuffAndFovComeAndGo()
		{
			var game = Play.NewCharacter("Neo");
			game.Command("axis Vertical 1");
			game.Command("hold Sprint");
			game.Frames(5);
			Assert.True(Player.GetComponent<BuffManager>().GetBuff(typeof(Sprinting)));
			// The field of view is 85 while sprinting and returns to 80 once Sprint is released.
			Assert.Equal(85f, Fov);
			float z = Player.position.z;
			game.Frames(50);
			// Sprinting covers 7.2 m in fifty frames.
			Assert.Equal(7.2f, Player.position.z - z, 1);
			game.Command("release Sprint");
			game.Command("axis Vertical 0");
			game.Frames(5);
			Assert.False(Player.GetComponent<BuffManager>().GetBuff(typeof(Sprinting)));
			Assert.Equal(80f, Fov);
		}

		[Fact]
		public void BlinkTeleportsForward_RamReturned_Again()
		{
			var game = Play.NewCharacter("Neo");
			Play.LevelUp(5);
			var blink = Equip(new Blink(RarityType.Common, 1), EquipmentSlot.Button1);
			float ram = Inventory.GetRAM();
			var start = Player.position;
			game.Command("press Ability 1");
			// A blink moves the player forward by the item's effect along z, and the RAM is
			// refunded within 450 frames.
			Assert.Equal(start.z + blink.getEffect(), Player.position.z, 1);
			game.Frames(450);
			Assert.Equal(ram, Inventory.GetRAM());
			game.Command("press Ability 1");
			// The second blink adds another full effect from where the first ended.
			Assert.Equal(start.z + 2 * blink.getEffect(), Player.position.z, 1);
		}

		[Fact]
		public void ScopeNarrowsTheViewWhileHeld()
		{
			var game = Play.NewCharacter("Neo");
			Play.LevelUp(5);
			var scope = Equip(new Scope(RarityType.Common, 1), EquipmentSlot.Button2);
			Equip(new LennasInspection(1), EquipmentSlot.Button3);
			game.Command("hold Ability 2");
			// While the button is held, the field of view equals the scope's effect;
			// LennasInspection instead gives 25, and releasing either restores 80.
			Assert.Equal(scope.getEffect(), Fov);
			game.Command("release Ability 2");
			Assert.Equal(80f, Fov);
			game.Command("hold Ability 3");
			Assert.Equal(25f, Fov);
			game.Command("release Ability 3");
			Assert.Equal(80f, Fov);
		}

		[Fact]
		public void AbilitiesManagerKeepsItsAbilitiesWhenAnEmptySlotIsAsked()
		{
			Play.NewCharacter("Neo");
			var abilities = Player.GetComponent<AbilitiesManager>();
			// Only slot 3 is filled, so the lookup of index 0 must return null without changing
			// the array.
			var ability = abilities.Abilities[3] = new Ability();
			Assert.Null(abilities.getAbility((AbilityIndex)0));
			Assert.Same(ability, abilities.getAbilities()[3]);
		}

		[Fact]
		public void CameraOptionsSetFieldOfViewAndViewDistance()
		{
			var game = Play.NewCharacter("Neo");
			game.Command("press Menu");
			var screen = game.Command("click Options");
			Play.SlideToMax(game, screen, "View Distance");
			Play.SlideToMax(game, screen, "Field of View");
			game.Command("click Return");
			// The sliders are clicked 1 px short of their right end, so the values are checked
			// against ranges, not exact maxima.
			Assert.InRange(Fov, 119f, 120f);
			Assert.InRange(Camera.main.farClipPlane, 1980f, 2000f);
		}
	}
}
