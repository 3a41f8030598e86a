/*
 * Exercises enemy behaviour end to end: Play.NewCharacter starts a single-player character, and
 * the game is then driven frame by frame through Host.Game commands. Most tests either hack a
 * server with Hack so that a wave spawns, or place one enemy near the player with EnemySpawner.
 * They then advance frames with Until until a condition on health, enemy state or spawned objects
 * holds. The static Player, Health and Enemies properties query the live game on every read, so
 * they reflect the current frame. Screen text from the host is checked with substring and regex
 * matches on its recorded drawing lines.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EnemiesTests
	{
		static Transform Player { get { return GameStateMachine.instance.GetPlayer(); } }
		static int Health { get { return Player.GetComponent<InventoryControl>().GetHealth(); } }
		/// <summary>
		/// Leaves out SharkEnemyAI instances, such as the shark the last test finds already in the
		/// city, so Length and Enemies[0] refer only to other enemies. Destroyed enemies drop out
		/// on the next read.
		/// </summary>
		static EnemyAI[] Enemies { get { return UnityEngine.Object.FindObjectsOfType(typeof(EnemyAI)).Cast<EnemyAI>().Where(e => !(e is SharkEnemyAI)).ToArray(); } }

		/// <summary>
		/// Turns the Head child rather than the body; the tests call this before firing or reading
		/// the crosshair.
		/// </summary>
		static void Aim(Vector3 at) { Player.Find("Head").LookAt(at); }

		// Frames until the condition holds (at most n), returning the screen of that frame.
		static string Until(Host.Game game, Func<bool> done, int n = 1000)
		{
			// The condition is checked before each frame, so one that already holds costs no
			// frames. After n frames without it, the assertion below fails the test.
			for (int i = 0; i < n && !done(); i++) game.Frames(1);
			Assert.True(done());
			return game.Screen();
		}

		// The player stands 5 m from a free side of the least secure server and hacks it with the Icebreaker (right click).
		static BuildingManager Hack(Host.Game game)
		{
			// A mask with the single bit of the Buildings layer, so the overlap and raycast below
			// see only building colliders.
			int buildings = 1 << LayerMask.NameToLayer("Buildings");
			// Only exact BuildingManager instances are tried, not subclasses, in ascending loot
			// level, so the first usable side of the lowest-loot server wins.
			foreach (var b in UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().Where(b => b.GetType() == typeof(BuildingManager)).OrderBy(b => b.getLootLevel()))
			{
				var parts = b.GetComponentsInChildren(typeof(Collider)).Cast<Collider>().ToList();
				// Starts from the first collider's box and grows it to cover every collider of the
				// building; a building with no collider makes parts[0] throw.
				var bounds = parts[0].bounds;
				parts.ForEach(c => bounds.Encapsulate(c.bounds));
				foreach (var side in new[] { -Vector3.forward, Vector3.forward, -Vector3.right, Vector3.right })
				{
					// Example: centre (0,0,0), extents (10,5,20), side -forward gives (0,-5,-20) +
					// (0,0,-5) = (0,-5,-25), and y is then set to 1, so the spot is 5 m outside
					// that face.
					var spot = bounds.center + Vector3.Scale(side, bounds.extents) + side * 5;
					spot.y = 1;
					var centre = new Vector3(bounds.center.x, 1.5f, bounds.center.z);
					RaycastHit hit;
					// A side is skipped if any other building's collider lies within 4 m of the
					// spot, if the ray toward the centre hits no building within 20 m, or if its
					// first hit is an info terminal.
					if (Physics.OverlapSphere(spot, 4, buildings).Any(c => !parts.Contains(c))
						|| !Physics.Raycast(spot, centre - spot, out hit, 20, buildings) || hit.collider.GetComponent<InfoTerminalManager>())
						continue;
					Player.position = spot;
					Aim(centre);
					game.Command("press Fire2");
					// The state must change within the same press command, with no extra frames.
					Assert.Equal(BuildingState.BeingHacked, b.GetState());
					return b;
				}
			}
			// Reached only when every side of every server was rejected.
			throw new InvalidOperationException("no server to hack");
		}

		[Fact]
		public void AWaveEnemyClosesInAndHitsTheHacker()
		{
			var game = Play.NewCharacter("Neo");
			Hack(game);
			// Waits up to 1000 frames for any damage; the HUD must then show exactly the current
			// health.
			var screen = Until(game, () => Health < 100);
			Assert.Contains("Health: " + Health + " / 100", screen);
			Assert.Contains("DrawTexture [0,0 1280x720]", screen);
			Assert.Contains(Enemies, e => e.state == EnemyAI.EnemyState.Aggroed && e.target == Player);
		}

		[Fact]
		public void ShotEnemyLosesHealthDiesShattersAndGivesXP()
		{
			var game = Play.NewCharacter("Neo");
			var building = Hack(game);
			// Waits for the first wave enemy, then gives it two frames before reading its health.
			Until(game, () => Enemies.Length > 0);
			game.Frames(2);
			var enemy = Enemies[0];
			int remaining = building.getEnemiesRemaining(), max = enemy.GetMaxHealth();
			game.Command("hold Fire1");
			string seen = "";
			// Unity's bool conversion of the enemy becomes false once it is destroyed, which ends
			// the loop early. Screens are kept only for frames after which it still existed.
			for (int i = 0; i < 600 && enemy; i++)
			{
				Aim(enemy.GetCenter());
				game.Frames(1);
				if (enemy) seen += game.Screen();
			}
			Assert.False(enemy);
			// The first check needs a full bar "] max / max". The regex then captures the left
			// number of each "] n / max" line, and at least one must be below max, so damage was
			// shown before death.
			Assert.Contains("] " + max + " / " + max, seen);
			Assert.Contains(Regex.Matches(seen, @"\] (\d+) / " + max + "\n"), m => int.Parse(m.Groups[1].Value) < max);
			Assert.Contains(GameObject.FindObjectsOfType(typeof(Rigidbody)), r => r.name == "ShatterCube(Clone)");
			Assert.Equal(remaining - 1, building.getEnemiesRemaining());
			// Expected XP is 2 + 2 × loot level; for loot level 3 the text is "Gained 8 XP!".
			// Waits at most 100 frames for it.
			Assert.Contains("Gained " + (2 + 2 * building.getLootLevel()) + " XP!", Until(game, () => game.Screen().Contains("XP!"), 100));
		}

		[Fact]
		public void ASpiderWalksOverBumpsAtItsFootstepsPitch()
		{
			var game = Play.NewCharacter("Neo");
			var building = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().First(b => b.GetType() == typeof(BuildingManager));
			var spider = EnemySpawner.instance.SpawnThisEnemy(building.transform, Player.position + new Vector3(0, 0, 12), new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Spider, 1));
			game.Frames(10);
			// Cleared after ten settling frames, so only sounds from the walk below are checked.
			AudioSource.Played.Clear();
			float z = spider.transform.position.z;
			for (int i = 0; i < 50; i++)
			{
				var v = spider.rigidbody.velocity;
				v.y = 0.001f; // the tiny vertical speed bumpy ground leaves
				spider.rigidbody.velocity = v;
				game.Frames(1);
			}
			// The spider was spawned 12 m along +z, so closing in on the player lowers its z by
			// more than 2 m.
			Assert.True(z - spider.transform.position.z > 2);
			Assert.Contains("once (pitch 1) Footstep", AudioSource.Played);
			// Every footstep recorded during the walk must be at pitch 1, not just one of them.
			Assert.All(AudioSource.Played.Where(p => p.EndsWith("Footstep")), p => Assert.Equal("once (pitch 1) Footstep", p));
		}

		[Fact]
		public void AGunnerFiresItsLaserAtThePlayerFromRange()
		{
			var game = Play.NewCharacter("Neo");
			var building = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().First(b => b.GetType() == typeof(BuildingManager));
			var gunner = EnemySpawner.instance.SpawnThisEnemy(building.transform, Player.position + new Vector3(12, 0, 0), new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Gunner, 2));
			var ai = gunner.GetComponent<EnemyAI>();
			// A LaserManager existing means a shot was fired; health is then given up to 200
			// frames to drop.
			Until(game, () => UnityEngine.Object.FindObjectOfType(typeof(LaserManager)));
			Until(game, () => Health < 100, 200);
			// The loss must equal one hit of the gunner's damage exactly.
			Assert.Equal(ai.GetDamage().Damage, 100 - Health);
			// The gunner started 12 m away and must still be between 10 and 15 m when it hits.
			Assert.InRange(Vector3.Distance(gunner.transform.position, Player.position), 10, 15);
		}

		[Fact]
		public void BubbleShieldTakesTheDamageFirstAndRegenerates()
		{
			var game = Play.NewCharacter("Neo");
			game.Frames(50);
			var building = UnityEngine.Object.FindObjectsOfType(typeof(BuildingManager)).Cast<BuildingManager>().First(b => b.GetType() == typeof(BuildingManager));
			var shielder = EnemySpawner.instance.SpawnThisEnemy(building.transform, Player.position + new Vector3(0, 0, 8), new EnemySpawner.EnemySpawn(EnemySpawner.EnemyIndex.Shielder, 2));
			var ai = shielder.GetComponent<EnemyAI>();
			var shield = shielder.GetComponent<ShieldManager>();
			game.Frames(5);
			int hp = ai.GetMaxHealth(), max = shield.getMaxShield();
			Aim(ai.GetCenter());
			var screen = game.Command("frames 1");
			// The shield is a quarter of max health, rounded down by integer division, with a
			// floor of 1: 30 health gives 7, and 3 gives 1.
			Assert.Equal(Math.Max(1, hp / 4), max);
			// Since . does not match \n, the health bar, the shield bar (its " / max" part
			// optional) and the Shielding line must be on consecutive lines; \r is removed so \n
			// matches.
			Assert.Matches(@"\] " + hp + " / " + hp + @"\n.*\] " + max + "( / " + max + @")?\n.*Shielding", screen.Replace("\r", ""));
			game.Command("press Fire1");
			Until(game, () => shield.getCurrentShield() < max, 100);
			// Health stays full while the shield absorbs the first damage.
			Assert.Equal(hp, ai.GetCurrentHealth());
			float low = shield.getCurrentShield();
			// The value sampled right after the first drop must later be exceeded, showing
			// regeneration.
			Until(game, () => shield.getCurrentShield() > low, 200);
		}

		[Fact]
		public void TheSharkHuntsWithMissilesAndDropsALootCube()
		{
			var game = Play.NewCharacter("Neo");
			var shark = (SharkEnemyAI)UnityEngine.Object.FindObjectOfType(typeof(SharkEnemyAI));
			// Places the player 20 m along +x from the shark at ground height.
			Player.position = new Vector3(shark.transform.position.x + 20, 1, shark.transform.position.z);
			Until(game, () => shark.state == EnemyAI.EnemyState.Aggroed, 100);
			// Once aggroed the shark must hover at about 15 m.
			Assert.InRange(shark.transform.position.y, 14.5f, 15.5f);
			Assert.Equal("Shark Music", MusicPlayer.instance.audio.clip.name);
			Until(game, () => UnityEngine.Object.FindObjectOfType(typeof(MissileManager)), 200);
			var centre = shark.GetCenter();
			// A packet of the shark's full max health, credited to the player's view id, kills it
			// in one hit.
			shark.SendMessage("TakeDamage", new DamagePacket(shark.GetMaxHealth(), Player.GetComponent<PhotonView>().viewID));
			var screen = game.Command("frames 1");
			Assert.Contains("log: Achieved SCRED", screen);
			Assert.DoesNotContain("Exception", screen);
			Assert.False(shark);
			// The centre is read before death, because the shark is gone afterwards; exactly one
			// loot cube must lie within 1 m of it.
			var cube = UnityEngine.Object.FindObjectsOfType(typeof(LootCubeManager)).Cast<LootCubeManager>().Single(c => Vector3.Distance(c.transform.position, centre) < 1);
			Assert.NotEqual(Color.white, cube.transform.Find("Body").renderer.material.color);
		}
	}
}
