using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Combat: weapons, payloads, beams, mines, buffs, abilities and death, played in the city as the host plays them.
	// The player stands at (1, 1, 1) looking along +z, 10 degrees down; enemies are spawned as a hacked building sends them.
	public class CombatTests
	{
		Host.Game game;
		InventoryControl inv;
		GameObject player;

		// A new character in the city, levelled up five times (as shift+F4 does offline) so unique items can be equipped;
		// the mouse tilts the view 10 degrees down, at the enemies ahead.
		void City()
		{
			game = Play.NewCharacter();
			player = GameStateMachine.instance.GetPlayer().gameObject;
			inv = player.GetComponent<InventoryControl>();
			Play.LevelUp(5);
			game.Command("axis Mouse Y -0.5");
			game.Command("axis Mouse Y 0");
		}

		EnemyAI Spider(float z, float x = 0)
		{
			// The building with the lowest loot level sends the spider. First() throws if the city
			// has no BuildingManager. The offset is taken from the player, who looks along +z, so
			// z is the distance ahead and x the distance to the side.
			var building = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().OrderBy(b => b.getLootLevel()).First();
			var spawn = new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Spider, 1);
			return EnemySpawner.instance.SpawnThisEnemy(building.transform, player.transform.position + new Vector3(x, 0, z), spawn).GetComponent<EnemyAI>();
		}

		// As the inventory screen equips an item dragged from inventory slot `from`; weapons get +20 accuracy (no spread).
		Item Equip(Item item, EquipmentSlot slot = EquipmentSlot.LeftClick, int from = 0)
		{
			// This changes the item that was passed in, so a later getDPS or getRamConsumed on it
			// includes the +20 accuracy.
			if (item is Weapon) item.addAffix(Affix.Accuracy, 20);
			Assert.True(inv.EquipItem(item, slot, new ItemPosition(ItemOrigin.Inventory, from)));
			return item;
		}

		// An offline chat cheat, sent from the chat screen; the item it spawned is then equipped.
		Item Cheat(string word, EquipmentSlot slot = EquipmentSlot.LeftClick)
		{
			game.Command("press Chat");
			game.Command("type " + word);
			Assert.Contains("Spawned", game.Command("click Send"));
			// The spawned item is taken to be in the last occupied inventory slot, and it is
			// picked up from there.
			int i = Array.FindLastIndex(inv.MainInventory, x => x != null);
			return Equip(inv.PickUpInventoryItem(i), slot, i);
		}

		static int Count(string prefab)
		{
			// Only clones under "Temporary Objects" are counted. Each GameObject has one
			// Transform, so each clone counts once. If "Temporary Objects" is absent, Find gives
			// null and this throws.
			return GameObject.Find("Temporary Objects").GetComponentsInChildren(typeof(Transform)).Count(t => t.name == prefab + "(Clone)");
		}

		/// <summary>
		/// This also looks on the enemy itself. Unity's bool conversion is false for a missing or
		/// destroyed component.
		/// </summary>
		static bool Has<T>(EnemyAI e) where T : Buff { return e.GetComponentInChildren(typeof(T)); }

		/// <summary>
		/// A destroyed enemy counts as hurt, so a shot that kills it still passes.
		/// </summary>
		static bool Hurt(EnemyAI e) { return !e || e.currentHealth < e.maxHealth; }

		// Kills the enemies left and lets the view settle from the last shot's recoil.
		void Clear() { GameStateMachine.instance.KillAllEnemies(); game.Frames(25); }

		[Fact]
		public void StarterWeaponHitsWithCritsAndKnockbackThenReturnsItsRam()
		{
			City();
			var gun = (Weapon)inv.Equipment[0];
			gun.addAffix(Affix.CritChance, 100);
			gun.addAffix(Affix.Knockback, 50);
			var spider = Spider(6);
			Assert.Contains("] Spider", game.Command("frames 2")); // the crosshair names it
			float ram = inv.GetMaxRAM();
			game.Command("press Fire1");
			Assert.Equal(1, Count("Laser"));
			// The shot's RAM cost is taken on the frame of the press, not when the laser lands.
			Assert.Equal(ram - gun.getRamConsumed(), inv.GetRAM());
			game.Frames(10);
			float dealt = spider.maxHealth - spider.currentHealth;
			Assert.True(dealt > 0);
			Assert.True(spider.rigidbody.velocity.z > 0);
			// The floating number must show exactly the health lost, in float.ToString form.
			Assert.Contains("] " + dealt + "\n", game.Command("frames 20").Replace("\r", ""));
			game.Frames(40); // knocked out of the aim, it walks back in
			game.Command("press Fire1");
			game.Frames(20);
			Assert.True(spider.maxHealth - spider.currentHealth > dealt);
			// Aimed at the sky it hits nothing and dies at its range (30 m at 40 m/s); its RAM comes back.
			game.Command("axis Mouse Y 3");
			game.Command("axis Mouse Y 0");
			game.Command("press Fire1");
			Assert.Equal(1, Count("Laser"));
			game.Frames(40);
			Assert.Equal(0, Count("Laser") + Count("HitParticle"));
			game.Frames(60);
			Assert.Equal(ram, inv.GetRAM());
		}

		[Fact]
		public void PayloadsHitAsTheirManagersSay()
		{
			City();
			Equip(new Weapon(RarityType.Common, new MissilePayload(RarityType.Common)));
			// The second spider stands 0.6 m to the side, so one explosion has to reach both.
			var pair = new[] { Spider(6), Spider(6, 0.6f) };
			game.Frames(2);
			game.Command("press Fire1");
			game.Frames(15);
			Assert.True(pair.All(Hurt));
			Assert.Equal(1, Count("Explosion"));
			Clear();
			Equip(new Weapon(RarityType.Common, new RailgunPayload(RarityType.Common)));
			var line = new[] { Spider(5), Spider(7) };
			game.Frames(2);
			game.Command("press Fire1");
			// No frames pass after the press, so the railgun's hit must land on that same frame.
			Assert.True(line.All(Hurt));
			var payloads = new Payload[] { new SlowboltPayload(RarityType.Common), new FrostboltPayload(RarityType.Common),
				new PlasmaBallPayload(RarityType.Common), new FireballPayload(RarityType.Common), null };
			foreach (var payload in payloads)
			{
				Clear();
				if (payload == null) Cheat("BI_COLORBLEED"); // its affix is read as a float
				else Equip(new Weapon(RarityType.Common, payload));
				var e = Spider(6);
				game.Frames(2);
				game.Command("press Fire1");
				game.Frames(15);
				Assert.True(Hurt(e));
				// Only the slowbolt and frostbolt may leave Slowing. For every other payload its
				// presence fails the test.
				Assert.Equal(payload is SlowboltPayload || payload is FrostboltPayload, Has<Slowing>(e));
			}
		}

		[Fact]
		public void BeamsDamageWhileHeldAndDrainRam()
		{
			City();
			foreach (var word in new[] { "", "BI_FROSTBITER", "BI_VALENTYN" })
			{
				// The empty word means a plain Lasgun is equipped instead of a cheat item.
				if (word == "") Equip(new Lasgun(RarityType.Common, 1));
				else Cheat(word);
				var e = Spider(6);
				game.Frames(2);
				game.Command("hold Fire1");
				game.Frames(20);
				Assert.True(Hurt(e));
				Assert.Equal(word == "BI_FROSTBITER", Has<Slowing>(e));
				Assert.True(inv.GetRAM() < inv.GetMaxRAM());
				Assert.NotNull(player.GetComponentInChildren(typeof(LasgunLaser)));
				game.Command("release Fire1");
				// The beam object must be gone on the same frame as the release.
				Assert.Null(player.GetComponentInChildren(typeof(LasgunLaser)));
				Clear();
			}
			game.Frames(40);
			Assert.Equal(inv.GetMaxRAM(), inv.GetRAM());
		}

		[Fact]
		public void SpecialWeaponsFireAsTheirClassesSay()
		{
			City();
			// Kokinator: seven projectiles a shot, fireballs and missiles in turn; a shotgun: its pellet count.
			Cheat("BI_KOKINATOR");
			game.Command("press Fire1");
			// The seven projectiles alternate starting with a fireball, so 4 fireballs and 3
			// missiles.
			Assert.Equal(4, Count("Fireball"));
			Assert.Equal(3, Count("Missile"));
			var shotgun = (Weapon)Equip(new Shotgun(RarityType.Common, new Payload(RarityType.Common)));
			game.Frames(2);
			game.Command("press Fire1");
			// Pellets are counted right after the press, before any can hit and vanish.
			Assert.Equal(shotgun.getProjectileCount(), Count("Laser"));
			// A disc: no second disc while one flies; it stops at its point and comes back on the next click.
			Equip(new Disc(RarityType.Common, 1));
			game.Frames(25);
			game.Command("hold Fire1");
			game.Frames(10);
			Assert.Equal(1, Count("Disc"));
			game.Command("release Fire1");
			var disc = GameObject.Find("Temporary Objects/Disc(Clone)").transform;
			game.Frames(15);
			var stop = disc.position;
			game.Frames(5);
			// After a further 5 frames the disc has not moved, so it stopped and is not just
			// slowing down.
			Assert.Equal(stop, disc.position);
			game.Command("press Fire1");
			game.Frames(30);
			// Unity's bool is false for the destroyed disc.
			Assert.False(disc);
			// Reason pierces: one shot through two enemies in a line; the silver hammer and a sniper hit.
			Cheat("BI_REASON");
			// The Reason is equipped before Clear, so Clear's 25 frames also cover the switch.
			Clear();
			var line = new[] { Spider(6), Spider(8) };
			game.Frames(2);
			game.Command("press Fire1");
			game.Frames(15);
			Assert.True(line.All(Hurt));
			// These are lambdas, so each weapon is equipped only after the enemies of the previous
			// round are cleared.
			foreach (var gun in new Func<Item>[] { () => Cheat("BI_SILVERHAMMER"), () => Equip(new Sniper(RarityType.Common, new Payload(RarityType.Common))) })
			{
				Clear();
				gun();
				var e = Spider(6);
				game.Frames(2);
				game.Command("press Fire1");
				game.Frames(15);
				Assert.True(Hurt(e));
			}
		}

		[Fact]
		public void MinesExplodeNearEnemiesAndAreLaidSixAtMost()
		{
			City();
			Cheat("BI_SPIDERMINE");
			float ram = inv.GetRAM();
			game.Command("press Fire1");
			Assert.Equal(1, Count("SpiderMine"));
			var pair = new[] { Spider(6), Spider(7, 1) };
			game.Frames(110);
			// Both spiders must be destroyed, not just hurt.
			Assert.True(pair.All(e => !e));
			Assert.Equal(0, Count("SpiderMine"));
			Assert.True(player.transform.position.y > 1.5f); // knocked up too
			// RAM may have fallen by less than 31 since the mine was laid.
			Assert.True(inv.GetRAM() > ram - 31);
			Equip(new Mine(RarityType.Common, 1));
			for (int i = 0; i < 7; i++)
			{
				// The 24 frames between presses are assumed enough for each mine to be laid.
				game.Frames(24);
				game.Command("press Fire1");
			}
			// The seventh mine set off the oldest.
			Assert.Equal(6, Count("Mine"));
			Assert.Equal(1, Count("Explosion"));
		}

		[Fact]
		public void BuffsBurnFreezeSlowAndStunAndShowTheirTimeLeft()
		{
			City();
			// The four spiders stand 12 m ahead and 3 m apart sideways, so each buff is checked on
			// its own enemy.
			var e = new[] { Spider(12), Spider(12, 3), Spider(12, -3), Spider(12, 6) };
			game.Frames(2);
			// The player's view id is the damage source, so the buffs are credited to the player.
			int me = player.GetComponent<PhotonView>().viewID;
			var start = e.Select(x => x.transform.position).ToArray();
			e[0].SendMessage("AddBuff", new BuffPacket(BuffEnum.OnFire, new DamagePacket(12, me)));
			e[1].SendMessage("AddBuff", new BuffPacket(BuffEnum.Frozen, new DamagePacket(0, me)));
			e[2].SendMessage("AddBuff", new BuffPacket(BuffEnum.Slowing, new DamagePacket(0, me), 50));
			e[3].SendMessage("AddBuff", new BuffPacket(BuffEnum.Stunned, new DamagePacket(0, me)));
			Assert.Contains("Achieved IcedIceBaby", game.Command("frames 50"));
			Assert.Equal(e[0].maxHealth - 4, e[0].currentHealth); // 12 over 3 s: 2 every 0.5 s
			// Frozen and stunned enemies must not move along z at all.
			Assert.Equal(start[1].z, e[1].transform.position.z);
			Assert.Equal(start[3].z, e[3].transform.position.z);
			Assert.InRange(e[2].transform.position.z - start[2].z, -2.5f, -0.5f); // a free spider walks 4 m in that second
			// The player's buffs: a debuff (burning) and a plain buff, with their seconds left; only the plain one cancels.
			player.SendMessage("AddBuff", new BuffPacket(BuffEnum.OnFire, new DamagePacket(30, -1)));
			// A default BuffPacket is the plain, cancellable buff.
			player.SendMessage("AddBuff", new BuffPacket());
			var screen = game.Command("frames 10");
			// The icons' labels sit 69 px apart. The clicks at y 680 land on the icons just above
			// them.
			Assert.Contains("Label [1121,698 64x20] 2.8", screen);
			Assert.Contains("Label [1052,698 64x20] 2.8", screen);
			game.Command("clickat 1150 680");
			game.Command("clickat 1080 680");
			// Only OnFire is left, so clicking the burning icon did not cancel it.
			Assert.Equal(new[] { "OnFire" }, player.GetComponentsInChildren(typeof(Buff)).Select(b => b.GetType().Name));
		}

		[Fact]
		public void OnFireRefreshedKeepsItsTickDamage()
		{
			City();
			var e = Spider(12);
			game.Frames(2);
			var burn = new BuffPacket(BuffEnum.OnFire, new DamagePacket(12, player.GetComponent<PhotonView>().viewID));
			// The same packet is sent twice, 5 frames apart. After the refresh, 50 frames (1 s)
			// still give 2 ticks of 2, so health falls by 4, not 8.
			e.SendMessage("AddBuff", burn);
			game.Frames(5);
			e.SendMessage("AddBuff", burn);
			float hp = e.currentHealth;
			game.Frames(50);
			Assert.Equal(hp - 4, e.currentHealth);
		}

		[Fact]
		public void AbilitiesHealStunAndAddTheirBonuses()
		{
			City();
			Equip(new Heal(), EquipmentSlot.Button1);
			Equip(new InstantHeal(RarityType.Common, 1), EquipmentSlot.Button2);
			float ram = inv.GetMaxRAM();
			Equip(new DAM8350(1), EquipmentSlot.Button4);
			// DAM8350 raises max RAM by 30%. Both sides are rounded so float error can't fail the
			// comparison.
			Assert.Equal(Mathf.Round(ram * 1.3f), Mathf.Round(inv.GetMaxRAM()));
			inv.AddItem(inv.PickUpEquippedItem((int)EquipmentSlot.Button4));
			Assert.Equal(ram, inv.GetMaxRAM());
			inv.TakeDamage(new DamagePacket(100, -1));
			int hp = inv.GetHealth();
			game.Command("press Ability 1");
			game.Frames(100);
			// 100 frames are 2 s. Four ticks of 0.75 make 3, counted as an int.
			Assert.Equal(hp + 3, inv.GetHealth()); // 0.75 every 0.5 s
			game.Command("press Ability 1");
			game.Frames(50);
			// A second press right after gives nothing more within 50 frames.
			Assert.Equal(hp + 3, inv.GetHealth());
			// The instant heal adds 20 on top of the 3 already healed.
			Assert.Contains("Health: " + (hp + 23) + " / ", game.Command("press Ability 2"));
			Cheat("BI_EMP", EquipmentSlot.Button3);
			var near = new[] { Spider(4), Spider(5, 2) };
			// This spider stands at 30 m and must take neither damage nor stun from the EMP.
			var far = Spider(30);
			game.Frames(2);
			game.Command("press Ability 3");
			game.Frames(30);
			Assert.True(near.All(e => Hurt(e) && Has<Stunned>(e)));
			Assert.False(Hurt(far) || Has<Stunned>(far));
		}

		[Fact]
		public void DeathCostsCreditsAndGameOverOffersContinueMenuAndQuit()
		{
			City();
			// The new character's credits plus 995 make 1000. Death takes 100 of them, leaving
			// 900.
			inv.AddCredits(995);
			inv.TakeDamage(new DamagePacket(1000, -1));
			var screen = game.Command("frames 2");
			Assert.Contains("You have died.", screen);
			Assert.Contains("You lost 100 bitcreds.", screen);
			Assert.Equal(900, inv.GetCredits());
			Assert.Contains("Return to Main Menu?", game.Command("click Main Menu"));
			Assert.Contains("You have died.", game.Command("click No"));
			Assert.Contains("Quit Game?", game.Command("click Quit"));
			game.Command("click No");
			Assert.Contains("Health: 150 / 150", game.Command("click Continue"));
			Assert.Equal(GameState.Running, GameStateMachine.instance.getstate());
			// The player respawns at (1, 1.5, 1), within 1 cm.
			Assert.True(Vector3.Distance(new Vector3(1, 1.5f, 1), player.transform.position) < 0.01f);
			// Hardcore (in-game options): death wipes the save and there is no Continue.
			game.Command("press Menu");
			game.Command("click Options");
			game.Command("click Hardcore Mode");
			game.Command("click Return");
			game.Command("click Save & Resume");
			// CurrentSave holds the key of the save string, which must not be empty before death.
			string save = PlayerPrefs.GetString("CurrentSave", "");
			Assert.NotEqual("", PlayerPrefs.GetString(save, ""));
			inv.TakeDamage(new DamagePacket(1000, -1));
			screen = game.Command("frames 2");
			Assert.Contains("Your cyberbrain has fried.", screen);
			Assert.DoesNotContain("Continue", screen);
			// A hardcore death empties the save string.
			Assert.Equal("", PlayerPrefs.GetString(save, ""));
			// Leaving through the menu doesn't save it back.
			Assert.Contains("No Save Games Detected", Play.Run(game, "click Main Menu", "click Yes", "click Single Player", "click Continue"));
		}
	}
}
