using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Hacking, loot, store, inventory, talents and winning, played in a small city (Advanced Options: City Size 1).
	// The player is placed west of a building facing it (+x) where a walk would take too long.
	public class HackingTests
	{
		Host.Game game;
		GameObject player;
		InventoryControl inv;

		string Run(params string[] lines)
		{
			var seen = new StringBuilder();
			foreach (var line in lines) seen.Append(game.Command(line));
			return seen.ToString();
		}

		// Slot i of a 45-pixel grid of `columns` whose first slot's corner is (x, y).
		static string Slot(float x, float y, int columns, int i) { return (x + 22 + 45 * (i % columns)) + " " + (y + 22 + 45 * (i / columns)); }

		string Drag(string from, string to) { return Run("mouse " + from, "hold mouse 0", "mouse " + to, "release mouse 0", "frames 5"); }

		// A new character in a city of size 1, the menu's difficulty increase raised by `plus` hundreds.
		void City(int plus = 0)
		{
			game = Play.NewCharacter("Tester", true, plus);
			player = GameStateMachine.instance.GetPlayer().gameObject;
			inv = player.GetComponent<InventoryControl>();
		}

		static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		/// <summary>
		/// First() throws if no building matches.
		/// </summary>
		static BuildingManager Smallest(Func<BuildingManager, bool> which) { return All<BuildingManager>().Where(which).OrderBy(b => b.getLootLevel()).First(); }

		static Bounds Box(Component c)
		{
			// The box starts at the pivot, so it always contains it, even when the colliders
			// don't.
			var box = new Bounds(c.transform.position, Vector3.zero);
			foreach (Collider x in c.GetComponentsInChildren(typeof(Collider))) box.Encapsulate(x.bounds);
			return box;
		}

		void Face(Component c, float distance)
		{
			var box = Box(c);
			player.transform.position = new Vector3(box.min.x - distance, 1f, box.center.z);
			// A 90 degree turn about y faces +x, towards the building.
			player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		}

		void GodMode()
		{
			Run("press Menu", "click Options", "click God Mode", "click Return");
			Assert.True(inv.GodMode);
		}

		// Offline, the [+] key speeds time up: four times as fast.
		void Faster() { for (int i = 0; i < 12; i++) Run("press [+]"); }

		// The offline chat cheat's icebreaker, hacking fast from far away (its affixes all 100).
		Item Godbreaker()
		{
			Run("press Chat", "type BI_GODBREAKER", "click Send");
			// First() throws if the cheat did not spawn it.
			return inv.MainInventory.First(x => x != null && x.getName() == "Godbreaker");
		}

		// Drags the item from the inventory onto deck slot `slot` in the inventory screen.
		void Equip(Item item, int slot)
		{
			var deck = Play.At(Run("press Inventory"), "Deck (Equipped Ware)");
			// Inventory rows start 130 px below the deck label and deck slots start 20 px below
			// it, 9 to a row.
			Drag(Slot(deck.x + 15, deck.y + 130, 9, Array.IndexOf(inv.MainInventory, item)), Slot(deck.x + 15, deck.y + 20, 9, slot));
			Run("press Inventory");
			Assert.Same(item, inv.Equipment[slot]);
		}

		// Right-click on the server in front (Fire2 slot), then plays in steps of 50 frames until it is hacked; the enemies still
		// there in the kill-all phase (or at every step, with clear) are shot down at once.
		string Hack(BuildingManager b, bool clear = false)
		{
			var seen = new StringBuilder(Run("hold Fire2", "release Fire2"));
			// At most 60 steps, 3000 frames in all.
			for (int i = 0; i < 60 && b.GetState() != BuildingState.Dead; i++)
			{
				if (clear || b.GetState() == BuildingState.EndingHack) GameStateMachine.instance.KillAllEnemies();
				seen.Append(game.Command("frames 50"));
			}
			// 20 more frames let the rewards show.
			return seen.Append(game.Command("frames 20")).ToString();
		}

		[Fact]
		public void HackRunsItsTimerWavesAndKillPhaseThenPaysXpAndLootAndGhostsTheServer()
		{
			City();
			GodMode();
			var b = Smallest(x => x.GetType() == typeof(BuildingManager) && x.getLootLevel() >= 7);
			Face(b, 6);
			Faster();
			var seen = Hack(b);
			Assert.Contains("Hack Progress: 0%", seen);
			Assert.Matches(@"Hack Progress: [1-4]\d%", seen);
			Assert.Matches(@"Hack Progress: [5-9]\d%", seen);
			Assert.Matches(@"Kill all enemies to finish the hack! Enemies remaining: [1-9]", seen);
			Assert.Equal(BuildingState.Dead, b.GetState());
			Assert.Contains("Achieved ScriptKiddie", seen);
			Assert.InRange(b.getLootLevel(), 7, 17);
			var screen = game.Screen();
			// At loot level 7, 210 XP fill the 200 of level 1 and leave 10.
			Assert.Contains("Level: 1    Experience: " + (30 * b.getLootLevel() - 200) + " / 200", screen);
			Assert.Contains("Level Up!\\nPress T", screen);
			Assert.Equal(1, inv.GetTalentPoints());
			Assert.Contains(All<LootCubeManager>(), c => Vector3.Distance(c.transform.position, b.transform.position) < 4);
			Assert.All(b.GetComponentsInChildren(typeof(Collider)), c => Assert.False(((Collider)c).enabled));
			Assert.False(inv.IsHacking());
			// No building has the id int.MaxValue.
			Assert.Null(PhotonViewHelper.GetBuildingManager(int.MaxValue));
		}

		[Fact]
		public void LasbreakerLinkHurtsEnemiesOnItAndWalkingOutOfRangeCancelsTheHack()
		{
			City();
			Play.LevelUp(10);
			var laser = new Lasbreaker(RarityType.Common, 1);
			Assert.True(inv.PickupItem(laser));
			Equip(laser, 1);
			var b = Smallest(x => x.GetType() == typeof(BuildingManager));
			Face(b, 4);
			Run("hold Fire2", "release Fire2");
			Assert.True(inv.IsHacking(b));
			var spawn = new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Spider, 1);
			// The spider stands 2 m towards the building, on the link.
			var spider = EnemySpawner.instance.SpawnThisEnemy(b.transform, player.transform.position + new Vector3(2f, 0f, 0f), spawn).GetComponent<EnemyAI>();
			Run("frames 100");
			Assert.True(spider.currentHealth < spider.maxHealth);
			// Two parts on the EnemySecondary layer with rigidbodies of their own, both on the link: one hit a tick still.
			var head = spider.transform.Find("Head");
			// The clone of the head goes 0.6 m further along the link.
			var part = (GameObject)UnityEngine.Object.Instantiate(head.gameObject, head.position + new Vector3(0.6f, 0f, 0f), head.rotation);
			part.transform.parent = spider.transform;
			foreach (var p in new[] { head.gameObject, part }) ((Rigidbody)p.AddComponent(typeof(Rigidbody))).useGravity = false;
			float hp = spider.currentHealth;
			Run("frames 10");
			// 10 frames are taken as 0.2 s of DPS. The two parts still give one hit's damage, to 3
			// decimals.
			Assert.Equal(1.5f * laser.getDPSFinal() * 0.2f, hp - spider.currentHealth, 3);
			var seen = Run("axis Vertical -1", "frames 150", "axis Vertical 0");
			Assert.Matches("Get back in range before time runs out! Seconds Remaining: [1-4]", seen);
			// 300 more frames run the countdown out.
			Assert.Contains("Oops! You canceled the hack.", Run("frames 300"));
			Assert.False(inv.IsHacking());
			Assert.Equal(BuildingState.Idle, b.GetState());
		}

		[Fact]
		public void LootCubeGivesItsItemAndHealthPowerupHeals()
		{
			City();
			// Powerup 0 is a loot cube 3 m ahead. 25 frames of walking reach it.
			var cube = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), player.transform.position + new Vector3(0f, 0f, 3f), Quaternion.identity);
			var seen = Run("axis Vertical 1", "frames 25", "axis Vertical 0", "frames 5");
			Assert.False(cube);
			var item = inv.MainInventory.Single(x => x != null);
			Assert.Contains("Picked up: " + item.getName(), seen);
			player.SendMessage("TakeDamage", new DamagePacket(30f, -1));
			SpawnManager.LocalSpawn("HealthPowerup", player.transform.position + new Vector3(0f, 0f, 3f), Quaternion.identity);
			seen = Run("axis Vertical 1", "frames 25", "axis Vertical 0", "frames 5");
			// 100 − 30 = 70, so the powerup gave 25.
			Assert.Contains("Health: 95 / 100", seen);
		}

		[Fact]
		public void StoreSellsAtFourTimesValueBuysBacksAndRestocksEveryMinute()
		{
			City();
			var store = (StoreBuilding)Smallest(x => x is StoreBuilding);
			Face(store, 2);
			var screen = Run("press Fire1");
			Assert.Contains("Sell All Inventory Items", screen);
			var shop = Play.At(screen, "] " + store.getName());
			var deck = Play.At(screen, "Deck (Equipped Ware)");
			Func<int, string> S = i => Slot(shop.x + 15, shop.y + 55, 6, i), I = i => Slot(deck.x + 15, deck.y + 130, 9, i);
			var stock = store.getInventory();
			int a = Array.FindIndex(stock, x => x != null);
			var item = stock[a];
			// With the starting credits the purchase is refused, so the item stays in stock.
			Run("clickat " + S(a) + " 1");
			Assert.Same(item, stock[a]);
			// This sets the credits to exactly 10,000,000.
			inv.AddCredits(10000000 - inv.GetCredits());
			screen = Run("clickat " + S(a) + " 1");
			Assert.Same(item, inv.MainInventory[0]);
			Assert.Contains("Bitcreds: " + (10000000 - 4 * item.getValue()), screen);
			Run("clickat " + I(0) + " 1");
			Assert.Null(inv.MainInventory[0]);
			// Selling returns the value once, so a buy and a sell cost 3 × value in all.
			Assert.Equal(10000000 - 3 * item.getValue(), inv.GetCredits());
			Assert.Contains("Buy Back", Run("click Click here to buy back"));
			Run("clickat " + S(0) + " 1", "click Click here to buy from store");
			Assert.Same(item, inv.MainInventory[0]);
			Assert.Equal(10000000 - 4 * item.getValue(), inv.GetCredits());
			int b = Array.FindIndex(stock, x => x != null), c = Array.FindIndex(stock, b + 1, x => x != null);
			Item second = stock[b], third = stock[c];
			// A shift-click buys into the next free slot (1). A drag puts the item in the slot it
			// is dropped on (20).
			Run("hold left shift", "clickat " + S(b), "release left shift");
			Drag(S(c), I(20));
			Assert.Same(second, inv.MainInventory[1]);
			Assert.Same(third, inv.MainInventory[20]);
			Run("click Sort Inventory");
			// Sorting moves the three items to the last 3 of 45 slots.
			Assert.True(inv.MainInventory.Take(42).All(x => x == null) && inv.MainInventory.Skip(42).All(x => x != null));
			Run("click Delete Items", "clickat " + I(44), "click Deleting!");
			Assert.Equal(2, inv.MainInventory.Count(x => x != null));
			// Sell all pays each item's value, not four times it.
			int credits = inv.GetCredits() + inv.MainInventory.Where(x => x != null).Sum(x => x.getValue());
			Run("click Sell All Inventory Items");
			Assert.Equal(credits, inv.GetCredits());
			Assert.All(inv.MainInventory, x => Assert.Null(x));
			var before = (Item[])stock.Clone();
			Run("click Return");
			Faster();
			// At four times speed, 760 frames are 3040 frames of game time, just over a minute at
			// 50 frames a second.
			Run("frames 760");
			// This compares by reference: restocking puts new item objects in the stock.
			Assert.NotSame(before[^1], stock[^1]);
		}

		[Fact]
		public void InventoryDragsEquipAndUnequipAndRefusesTooHighALevel()
		{
			City();
			var deck = Play.At(Run("press Inventory"), "Deck (Equipped Ware)");
			Func<int, string> D = i => Slot(deck.x + 15, deck.y + 20, 9, i), I = i => Slot(deck.x + 15, deck.y + 130, 9, i);
			Item weapon = inv.Equipment[0], icebreaker = inv.Equipment[1];
			Drag(D(0), I(0));
			Assert.Null(inv.Equipment[0]);
			Assert.Same(weapon, inv.MainInventory[0]);
			Drag(I(0), D(0));
			Assert.Same(weapon, inv.Equipment[0]);
			Run("clickat " + D(1) + " 1");
			Assert.Null(inv.Equipment[1]);
			Assert.Same(icebreaker, inv.MainInventory[0]);
			// An epic level-40 weapon needs more than a new character's level.
			var heavy = ItemGenerator.CreateWeapon(RarityType.Epic, 40);
			Assert.True(inv.PickupItem(heavy) && heavy.getLevelRequirement() > inv.GetLevel());
			// The refused drag leaves it in inventory slot 1.
			Drag(I(1), D(2));
			Assert.Null(inv.Equipment[2]);
			Assert.Same(heavy, inv.MainInventory[1]);
			Run("click Sort Inventory");
			Assert.NotNull(inv.MainInventory[44]);
			Run("click Delete Items", "clickat " + I(44), "click Deleting!");
			Assert.Equal(1, inv.MainInventory.Count(x => x != null));
			Assert.Contains("Error! Not high enough level to use " + heavy.getName(), Run("press Inventory", "frames 30"));
			// A right-click on an equipped item while the inventory is full leaves it where it was.
			while (inv.PickupItem(ItemGenerator.CreateWeapon(RarityType.Common, 1))) { }
			Run("press Inventory", "clickat " + D(0) + " 1");
			Assert.Same(weapon, inv.Equipment[0]);
		}

		[Fact]
		public void TalentPointsAreSpentAndConfirmedIntoTheStats()
		{
			City();
			Play.LevelUp(2);
			Assert.Equal(2, inv.GetTalentPoints());
			var screen = Run("press Talents");
			Assert.Contains("Talent points to spend: 2", screen);
			// The label has a space on each side. Both presses hit the first "+" and spend both
			// points.
			screen = Run("click  + ", "click  + ");
			Assert.Contains("Talent points to spend: 0", screen);
			Assert.Contains("Talent points to spend: 1", Run(Play.Click(Play.At(screen, "Speed + 5%", 1))));
			Run("click  + ", "click Confirm Talents & Return");
			Assert.Equal(0, inv.GetTalentPoints());
			// The two confirmed points leave HackSpeed at 10.
			Assert.Equal(10f, inv.GetAffixTotal(Affix.HackSpeed));
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
		}

		[Fact]
		public void InfoTerminalTellsItsBuildingsLore()
		{
			City();
			var terminal = All<InfoTerminalManager>().First();
			// The horizontal direction from the building to its terminal. The player stands 2 m
			// past it, facing back.
			var away = terminal.transform.position - terminal.getParentBuilding().transform.position;
			away.y = 0f;
			player.transform.position = terminal.transform.position + away.normalized * 2f;
			player.transform.rotation = Quaternion.LookRotation(-away);
			var screen = Run("press Fire1");
			Assert.Contains("] Information", screen);
			Assert.Contains("] " + terminal.getText(), screen);
			Assert.Contains(terminal.getParentBuilding().getName() + " specializes in", terminal.getText());
			Assert.DoesNotContain("] Information", Run("click Return"));
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
		}

		[Fact]
		public void EndBuildingsRoofAndHackWinTheGame()
		{
			City();
			var end = (EndBuildingManager)Smallest(x => x is EndBuildingManager);
			var cube = (LootCubeManager)end.GetComponentInChildren(typeof(LootCubeManager));
			// One metre above the end building's loot cube.
			player.transform.position = cube.transform.position + Vector3.up;
			Assert.Contains("Achieved CorporateLadder", Run("frames 10"));
			Assert.Contains(inv.MainInventory, x => x != null && x.getRarity() == RarityType.Epic && x.getItemLevel() == 100);
			player.transform.position = ((JumpBuildingManager)Smallest(x => x is JumpBuildingManager)).cube.transform.position;
			Run("frames 10");
			Assert.Contains(inv.MainInventory, x => x != null && x.getRarity() == RarityType.Uncommon && x.getItemLevel() == 25);
			var swarm = Smallest(x => x is SwarmBuildingManager);
			Face(swarm, 6);
			var colour = swarm.getColor();
			Run("frames 20");
			// Within 20 frames the swarm building's colour changes, and its renderer shows the new
			// colour.
			Assert.NotEqual(colour, swarm.getColor());
			Assert.Equal(swarm.getColor(), ((Renderer)swarm.GetComponentInChildren(typeof(Renderer))).material.color);

			GodMode();
			Play.LevelUp(10);
			Equip(Godbreaker(), 1);
			Face(end, 6);
			Faster();
			// With clear set, enemies are killed at every step, not only in the kill phase.
			var seen = Hack(end, true);
			Assert.Contains("Achieved Fin", seen);
			// This fails if the screen shows FinFin, so Fin must be the only one.
			Assert.DoesNotContain("Achieved FinFin", seen);
			var screen = game.Screen();
			foreach (var text in new[] { "] A Winner is You!", "] Resume", "] Save & Quit" }) Assert.Contains(text, screen);
			Assert.Equal(GameState.GameWon, GameStateMachine.instance.getstate());
			Run("click Resume");
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
		}

		[Fact]
		public void DeathCancelsEveryHackOfAPipeline()
		{
			City();
			Play.LevelUp(10);
			Equip(Godbreaker(), 1);
			var seen = new StringBuilder();
			foreach (var b in All<BuildingManager>().Where(x => x.GetType() == typeof(BuildingManager)).OrderBy(x => Vector3.Distance(x.transform.position, player.transform.position)))
			{
				// This stops at five links, however many buildings are left.
				if (inv._hackLinks.length == 5) break;
				var to = b.transform.position - player.transform.position;
				// The player turns to face the building on the flat, with no tilt.
				player.transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
				seen.Append(Run("hold Fire2", "release Fire2", "frames 60"));
			}
			Assert.Contains("Achieved Pipelining", seen.ToString());
			var hacked = All<BuildingManager>().Where(x => x.GetState() == BuildingState.BeingHacked).ToArray();
			Assert.Equal(5, hacked.Length);
			// God mode is off in this test, so this damage kills.
			player.SendMessage("TakeDamage", new DamagePacket(100000f, -1));
			Run("frames 2");
			Assert.Equal(0, inv._hackLinks.length);
			Assert.All(hacked, b => Assert.Equal(BuildingState.Idle, b.GetState()));
		}

		[Fact]
		public void DifficultyIncreaseFromTheMenuRaisesEveryServer()
		{
			City(1);
			var levels = All<BuildingManager>().Select(b => b.getLootLevel()).ToArray();
			// A plus of 1 adds 100 to every loot level, so none is below 101.
			Assert.All(levels, l => Assert.True(l >= 101));
			Assert.Equal(600, Smallest(x => x is EndBuildingManager).getLootLevel());
			Assert.Equal(100, DifficultyManager.instance.GetHackDifficultyIncrease());
		}
	}
}
