/*
 * Generates random loot by layered weighted choice: first a rarity (if a range was asked for),
 * then a category, then a concrete type, and sometimes a unique named variant in place of the
 * rolled item. Stats for generated payloads and abilities come from entries in ItemValuesManager,
 * scaled by item level, rarity, speed ratio and a random quality roll. Weights for data-driven
 * types are the number of entries stored under each key, so types with no data are never picked.
 * The class also owns the affix pools, which are filled lazily on first request, and the helpers
 * that classify affixes and format their tooltip text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class ItemGenerator {
		/// <summary>
		/// Guards the one-time filling of both affix lists in getAffixes; the lists are static and
		/// shared by all callers.
		/// </summary>
		[System.NonSerialized]
		static bool HasRunSetup;
		[System.NonSerialized]
		static List<Affix> WeaponAffixes = new List<Affix>();
		[System.NonSerialized]
		static List<Affix> OtherAffixes = new List<Affix>();
		/// <summary>
		/// Allows every category.
		/// </summary>
		public static Item CreateItem (RarityType rarity, float magicFind, int itemLevel)
		{
			return CreateItem(true, true, true, true, rarity, magicFind, itemLevel);
		}

		public static Item CreateItem (bool CreateWeapons, bool CreateIcebreakers, bool CreateMinions, bool CreateMods, RarityType rarity, float magicFind, int itemLevel)
		{
			// Levels below 1 are raised to 1 before any scaling.
			itemLevel = Mathf.Max(1, itemLevel);
			float[] weightings = new float[]{
				0, // Weapons
				0,  // Icebreakers
				0,  // Minions
				0,  // Mods
			};
			
			// Relative weights among the enabled categories are weapons 1.25, icebreakers 0.5 and
			// mods 1 (8 / 8 is integer division), and minions are weighted 0. Disabled categories
			// also stay at 0.
			if (CreateWeapons) weightings[0] = 10f / 8;
			if (CreateIcebreakers) weightings[1] = 4f / 8;
			if (CreateMinions) weightings[2] = 0;
			if (CreateMods) weightings[3] = 8 / 8;

			// Any rolls freely, and the "or better" values roll freely and then lift the result to
			// their floor, relying on the enum ordering Common < Uncommon < Rare < Epic. Concrete
			// rarities pass through unchanged.
			switch (rarity) {
			case RarityType.Any:
				rarity = RandomRarity(magicFind); break;
			case RarityType.UncommonOrBetter:
			case RarityType.RareOrBetter:
			case RarityType.EpicOrBetter:
				RarityType originalRarity = rarity;
				rarity = RandomRarity(magicFind);
				if (originalRarity == RarityType.UncommonOrBetter && rarity < RarityType.Uncommon) rarity = RarityType.Uncommon;
				if (originalRarity == RarityType.RareOrBetter && rarity < RarityType.Rare) rarity = RarityType.Rare;
				if (originalRarity == RarityType.EpicOrBetter && rarity < RarityType.Epic) rarity = RarityType.Epic;
				break;
			}
			
			// The chosen index follows the order of the weightings array.
			int result = Randomizer.Choose(weightings);
			
			switch (result) {
			case 0:
				return CreateWeapon(rarity, itemLevel);
			case 1:
				return CreateIcebreaker(rarity, itemLevel);
			case 2:
				return CreateWeapon(rarity, itemLevel);
			case 3:
				return CreateMod(rarity, itemLevel);
			default:
				return CreateWeapon(rarity, itemLevel);
			}
		}

		public static Weapon CreateWeapon (RarityType rarity, int itemLevel)
		{

			Payload payload = CreatePayload(rarity, itemLevel);

			// Basic, shotgun and sniper each weigh half the payload count, at least 0.5 each, so 6
			// payloads give 3 apiece. Lasgun, mine and disc weigh their own entry counts, and a
			// missing key gives 0.
			int mine = Mathf.Max(1, ItemValuesManager.instance.CustomPayloads.Count);
			List<PayloadValues> payloadsMine = (List<PayloadValues>) ItemValuesManager.instance.CustomWeapons["Mine"];
			int mineAmount = 0;
			if (payloadsMine != null) mineAmount = payloadsMine.Count;
			List<PayloadValues> payloadsLasgun = (List<PayloadValues>) ItemValuesManager.instance.CustomWeapons["Lasgun"];
			int lasgunAmount = 0;
			if (payloadsLasgun != null) lasgunAmount = payloadsLasgun.Count;
			List<PayloadValues> payloadsDisc = (List<PayloadValues>) ItemValuesManager.instance.CustomWeapons["Disc"];
			int discAmount = 0;
			if (payloadsDisc != null) discAmount = payloadsDisc.Count;

			float[] weightings = {
				mine * 0.5f,	// Basic
				mine * 0.5f,	// Shotgun
				mine * 0.5f,	// Sniper
				lasgunAmount,	// Lasgun
				mineAmount, 	// Mine
				discAmount, 	// Disc
			};

			int result = Randomizer.Choose(weightings);

			Weapon newWeapon = null;

			switch (result) {
			case 0:
				newWeapon = new Weapon(rarity, payload);
				// Unique basic weapons become one of two named uniques with equal odds.
				if (rarity == RarityType.Unique && payload is Payload) {
					if (Random.Range(0, 2) == 0) {
						newWeapon = new SilverHammer(itemLevel);
					} else {
						newWeapon = new Reason(itemLevel);
					}
				}
				break;
			case 1:
				newWeapon = new Shotgun(rarity, payload);
				// A unique shotgun is swapped for a named unique only when its payload is a
				// missile or fireball type, and otherwise stays a unique Shotgun.
				if (rarity == RarityType.Unique) {
					if (payload is MissilePayload || payload is FireballPayload) {
						newWeapon = new Kokinator(itemLevel);
					}
				}
				break;
			case 2:
				newWeapon = new Sniper(rarity, payload);
				break;
			case 3:
				newWeapon = new Lasgun(rarity, itemLevel);
				if (rarity == RarityType.Unique) {
					if (Random.Range(0, 2) == 0) {
						newWeapon = new ValentynsLoveBeam(itemLevel);
					} else {
						newWeapon = new Frostbiter(itemLevel);
					}
				}
				break;
			case 4:
				newWeapon = new Mine(rarity, itemLevel);
				if (rarity == RarityType.Unique) {
					newWeapon = new SpiderMine(itemLevel);
				}
				break;
			case 5:
				newWeapon = new Disc(rarity, itemLevel);
				break;

			}

				newWeapon.setAffixes();
			
			return newWeapon;
		}

		public static Icebreaker CreateIcebreaker (RarityType rarity, int itemLevel)
		{
			List<string> ChosenTypes = new List<string>();
			
			ChosenTypes.Add("Icebreaker");
			ChosenTypes.Add("Lasbreaker");
			
			float[] weightings = new float[ChosenTypes.Count];

			// Icebreaker and Lasbreaker are weighted 3 to 1, a 75% and 25% split.
			weightings[0] = 3;
			weightings[1] = 1;
			
			int result = Randomizer.Choose(weightings);
			
			Item newItem = null;

			// The type is resolved by name and constructed through a (rarity, itemLevel)
			// constructor.
			newItem = (Item) System.Activator.CreateInstance(System.Type.GetType(ChosenTypes[result]), rarity, itemLevel);
			
			newItem.setAffixes();
			
			return (Icebreaker) newItem;
		}

		/// <summary>
		/// Builds the projectile definition that basic, shotgun and sniper weapons carry.
		/// </summary>
		public static Payload CreatePayload (RarityType rarity, int itemLevel)
		{
			Payload payload = new Payload(rarity);
			payload.itemLevel = itemLevel;

			List<PayloadValues> payloadValues = ItemValuesManager.instance.CustomPayloads;

			// With no payload data, returns a payload that has only rarity and level set.
			if (payloadValues.Count == 0) {
				return payload;
			}
			
			PayloadValues values = payloadValues[Random.Range(0, payloadValues.Count)];

			payload.projectileType = values.projectileType;
			payload.icon = values.icon;
			// Names are indexed by the rarity's integer value, so each entry needs a name for
			// every rarity used.
			payload.name = values.names[(int)rarity];
			// The min and max rolls each call GetAverageDamage separately, so each gets its own
			// quality roll.
			payload.minDamage = (int) GetMinDamage(values, itemLevel, rarity);
			payload.maxDamage = (int) GetMaxDamage(values, itemLevel, rarity);
			payload.ramConsumed = GetRamConsumed(values, itemLevel);
			payload.specialProperties = values.specialProperties;
			payload.soundIndex = values.soundIndex;

			payload.affixes = new Hashtable(values.affixes.Count);
			 
			foreach (DictionaryEntry entry in values.affixes) {
				payload.affixes[entry.Key] = entry.Value;
			}
			 
			// A speedRatio of 2 gives a ratio of 0.5, matching the damage and RAM division by
			// speedRatio.
			payload.cooldownRatio =  1 / values.speedRatio;
			
			return payload;
		}

		public static Item CreateMod (RarityType rarity, int itemLevel)
		{
			List<string> ChosenTypes = new List<string>();
			
			ChosenTypes.Add("Mod");
			ChosenTypes.Add("Heal");
			ChosenTypes.Add("InstantHeal");
			ChosenTypes.Add("Sprint");
			ChosenTypes.Add("Scope");
			ChosenTypes.Add("Blink");
			ChosenTypes.Add("Jump");
			ChosenTypes.Add("ChargeJump");
			ChosenTypes.Add("Jetpack");
			ChosenTypes.Add("EMP");
			
			float[] weightings = new float[ChosenTypes.Count];
			// Plain Mod has a fixed weight of 2, and every other ability is weighted by its entry
			// count under its own key.
			for (int i = 0; i < ChosenTypes.Count; i++) {
				if (ChosenTypes[i] == "Mod") {
					weightings[i] = 2;
				} else {
					int mods = 0;
					List<PayloadValues> payloads = (List<PayloadValues>) ItemValuesManager.instance.CustomAbilities[ChosenTypes[i]];
					if (payloads != null) mods = payloads.Count;
					weightings[i] = mods;
					// Scope is quartered, so 4 scope entries give a weight of 1.
					if (ChosenTypes[i] == "Scope") weightings[i] = weightings[i] * 0.25f;
				}
			}
			
			int result = Randomizer.Choose(weightings);
			
			Item newItem = null;
			
			// The rolled type is always built first, then a unique Mod or Scope is replaced with
			// its named unique.
			newItem = (Item) System.Activator.CreateInstance(System.Type.GetType(ChosenTypes[result]), rarity, itemLevel);
			System.Type type = System.Type.GetType(ChosenTypes[result]);
			if (type == typeof(Mod)) {
				if (rarity == RarityType.Unique) newItem = new DAM8350(itemLevel);
			}
			if (type == typeof(Scope)) {
				if (rarity == RarityType.Unique) newItem = new LennasInspection(itemLevel);
			}
			newItem.setAffixes();
			
			return newItem;
		}

		public static float GetAverageDamage (PayloadValues payloadValues, int itemLevel, RarityType rarity)
		{
			// Example: level 10 gives 0.85, base 10 and scale 20 give 27, and speedRatio 1 keeps
			// 27. A rarity value of 2 makes it 29.7, and quality then moves that by up to 10%
			// either way.
			float itemLevelCap = itemLevel * 0.085f;

			float damageAverage = (payloadValues.baseDamage + (payloadValues.damageScale * itemLevelCap)) / payloadValues.speedRatio;

			float rarityFromOne = GetRarityScale(rarity);

			damageAverage = damageAverage * rarityFromOne;

			float quality = GetQuality();
			damageAverage = damageAverage + (damageAverage * quality);

			return damageAverage;
		}

		public static float GetRarityScale (RarityType rarity)
		{
			// Each step of the enum's integer value adds 5%, so value 0 gives 1.0 and value 4
			// gives 1.2.
			return 1.0f + ((int) rarity * 0.05f);
		}

		public static float GetQuality()
		{
			return Random.Range(-0.1f, 0.1f);
		}

		public static float GetMinDamage (PayloadValues payloadValues, int itemLevel, RarityType rarity)
		{
			float averageDamage = GetAverageDamage(payloadValues, itemLevel, rarity);
			// Variation is a fraction of the average: 0.2 around 50 gives 40 to 60. Both bounds
			// are floored at 1 and rounded.
			float minDamage = averageDamage - (payloadValues.variation * averageDamage);
			minDamage = Mathf.Round(Mathf.Max(1, minDamage));

			return minDamage;
		}

		public static float GetMaxDamage (PayloadValues payloadValues, int itemLevel, RarityType rarity)
		{
			float averageDamage = GetAverageDamage(payloadValues, itemLevel, rarity);
			float maxDamage = averageDamage + (payloadValues.variation * averageDamage);
			maxDamage = Mathf.Round(Mathf.Max(1, maxDamage));

			return maxDamage;
		}

		public static int GetRamConsumed (PayloadValues payloadValues, int itemLevel)
		{
			// Adds 2.5% of base RAM per level, rounded, then divides by speedRatio. Base 4 at
			// level 20 gives 4 + 2 = 6, or 3 at speedRatio 2.
			int ramConsumed = (int) Mathf.Round(((1 * (payloadValues.ramConsumed + Mathf.Round(itemLevel * payloadValues.ramConsumed * 0.025f)) / payloadValues.speedRatio)));
			// Use always costs at least 1 RAM.
			ramConsumed = Mathf.Max(1, ramConsumed);

			return ramConsumed;
		}

		public static Icebreaker CreateGodbreaker ()
		{
			Icebreaker godBreaker = new Icebreaker(RarityType.Unique, 1);
			godBreaker.setName("Godbreaker");

			System.Array affixes = System.Enum.GetValues(typeof(Affix));

			// Each index from 0 up to the number of Affix values is cast to Affix and given 100,
			// except the one equal to RAM.
			for (int i = 0; i < affixes.Length; i++) {
				if (i == (int) Affix.RAM) {
					continue;
				}
				godBreaker.addAffix((Affix) i, 100.0f);
			}

			return godBreaker;
		}

		public static RarityType RandomRarity (float magicFind)
		{
			//Rarity CHances
			float[] weightings = {
				10.0f,	// Common
				7.0f, 	// Uncommon
				3.5f, 	// Rare
				2f, 	// Epic
				0.75f, 	// Unique
			};

			// Magic find raises every tier except Common by magicFind%: 50 gives a multiplier of
			// 1.5. Zero or negative values leave the base odds unchanged.
			if (magicFind > 0) {
				float magicMultiplier = 1 + (magicFind * 0.01f);

				weightings[1] *= magicMultiplier;
				weightings[2] *= magicMultiplier;
				weightings[3] *= magicMultiplier;
				weightings[4] *= magicMultiplier;
			}

			int result = Randomizer.Choose(weightings);
			switch (result) {
			case 0:
				return RarityType.Common;
			case 1:
				return RarityType.Uncommon;
			case 2:
				return RarityType.Rare;
			case 3:
				return RarityType.Epic;
			case 4:
				return RarityType.Unique;
			}
			// Reached only if the chosen index falls outside 0 to 4.
			return RarityType.Unique;
		}

		public static List<Affix> getAffixes (Item item)
		{
			// Fills both pools on the first call only. The returned lists are the shared static
			// instances, so changes made by callers persist.
			if (!HasRunSetup) {
				SetupWeaponAffixes();

				SetupOtherAffixes();

				HasRunSetup = true;
			}

			// Weapons draw from the weapon pool, and every other item type draws from the other
			// pool.
			if (item is Weapon) {
				return WeaponAffixes;
			} else {
				return OtherAffixes;
			}
		}

		static void SetupWeaponAffixes ()
		{
			WeaponAffixes.Add(Affix.WeaponDamagePercentage);
			WeaponAffixes.Add(Affix.WeaponDamageFlat);
			WeaponAffixes.Add(Affix.WeaponRange);
			WeaponAffixes.Add(Affix.CritChance);
			WeaponAffixes.Add(Affix.CritMultiplier);
			WeaponAffixes.Add(Affix.AttackSpeed);
			WeaponAffixes.Add(Affix.Accuracy);
			WeaponAffixes.Add(Affix.ChanceToPierce);
			WeaponAffixes.Add(Affix.Drunk);
			WeaponAffixes.Add(Affix.LootFind);
			WeaponAffixes.Add(Affix.Knockback);
			WeaponAffixes.Add(Affix.Homing);
			WeaponAffixes.Add(Affix.ChanceToRicochet);
		}

		static void SetupOtherAffixes ()
		{
			OtherAffixes.Add(Affix.HackSpeed);
			OtherAffixes.Add(Affix.HackTimeFlat);
			OtherAffixes.Add(Affix.HackRange);
			OtherAffixes.Add(Affix.WeaponDamagePercentage);
			OtherAffixes.Add(Affix.WeaponRange);
			OtherAffixes.Add(Affix.CritChance);
			OtherAffixes.Add(Affix.CritMultiplier);
			OtherAffixes.Add(Affix.MovementSpeed);
			OtherAffixes.Add(Affix.LootFind);
			OtherAffixes.Add(Affix.RAM);
			OtherAffixes.Add(Affix.AttackSpeed);
			OtherAffixes.Add(Affix.Accuracy);
			OtherAffixes.Add(Affix.MaxHealth);
			OtherAffixes.Add(Affix.RAMPerSecond);
			OtherAffixes.Add(Affix.Thorns);
			OtherAffixes.Add(Affix.Defense);
		}

		/// <summary>
		/// Only weapon-related affixes are non-global, and any affix not listed counts as global.
		/// </summary>
		public static bool IsAffixGlobal (Affix affix)
		{
			switch (affix) {
			case Affix.WeaponDamagePercentage:
			case Affix.WeaponDamageFlat:
			case Affix.WeaponRange:
			case Affix.AttackSpeed:
			case Affix.Accuracy:
			case Affix.ChanceToPierce:
			case Affix.Drunk:
			case Affix.Knockback:
			case Affix.Homing:
			case Affix.ChanceToRicochet:
			case Affix.ChanceToColorize:
			case Affix.CritChance:
			case Affix.CritMultiplier:
				return false;
			default:
				return true;
			}
		}

		/// <summary>
		/// Whole affixes are the ones not listed as false, and unlisted affixes default to false.
		/// </summary>
		public static bool IsAffixWhole (Affix affix)
		{
			switch (affix) {
			case Affix.WeaponDamagePercentage:
			case Affix.WeaponDamageFlat:
			case Affix.WeaponRange:
			case Affix.AttackSpeed:
			case Affix.ChanceToPierce:
			case Affix.Knockback:
			case Affix.ChanceToRicochet:
			case Affix.ChanceToColorize:
			case Affix.CritMultiplier:
			case Affix.HackTimeFlat:
			case Affix.MovementSpeed:
			case Affix.MaxHealth:
			case Affix.Thorns:
			case Affix.Homing:
			case Affix.RAM:
				return true;
			default:
				return false;
			}
		}

		public static string GetAffixTooltip (Affix affix, float value)
		{
			switch (affix) {
			case Affix.HackSpeed:
				return "<color=lime>Hack</color> Speed + " + value + "%";
			case Affix.HackTimeFlat:
				return "<color=lime>Hack</color> Time -" + value + "s";
			case Affix.HackRange:
				return "<color=lime>Hack</color> Range + " + value + "m";
			case Affix.WeaponDamagePercentage:
				return "<color=magenta>Weapon</color> Damage + " + value + "%";
			case Affix.WeaponDamageFlat:
				return "<color=magenta>Weapon</color> Damage + " + value + "";
			case Affix.WeaponRange:
				return "<color=magenta>Weapon</color> Range + " + value + "m";
			case Affix.MovementSpeed:
				// The displayed value is capped at 200%, while the passed value itself is
				// unchanged.
				float speed = Mathf.Min(200, value);
				return "<color=cyan>Movement Speed</color> + " + speed + "%";
			case Affix.LootFind:
				return "<color=cyan>Loot Find</color> + " + value + "%";
			case Affix.RAM:
				return "<color=cyan>RAM</color> + " + value + "";
			case Affix.PercentRAM:
				return "<color=cyan>RAM</color> + " + value + "%";
			case Affix.AttackSpeed:
				return "<color=magenta>Attack</color> Speed + " + value + "%";
			case Affix.Accuracy:
				return "<color=magenta>Accuracy</color> + " + value + "%";
			case Affix.MaxHealth:
				return "<color=cyan>Health</color> + " + value + "";
			case Affix.MaxHealthPercentage:
				return "<color=cyan>Health</color> + " + value + "%";
			case Affix.Defense:
				// Shows diminishing returns: a value of 9 gives 15 × ln 10 ≈ 34.5, shown as 35%.
				// The display caps at 75%, which is reached near a value of 147.
				float reduced = 15 * Mathf.Log(value + 1);
				reduced = Mathf.Min(75, Mathf.Round(reduced));
				return "<color=cyan>Damage Reduced</color> by " + reduced + "%";
			case Affix.CritChance:
				return "<color=magenta>Critical Hit</color> Chance + " + value + "%";
			case Affix.CritMultiplier:
				return "<color=magenta>Critical Hit</color> Damage + " + value + "%";
			case Affix.RAMPerSecond:
				return "<color=cyan>RAM</color> Returned + " + value + "" + " per second";
			case Affix.RAMPerSecondPercentage:
				return "<color=cyan>RAM</color> Returned + " + value + "%";
			case Affix.ChanceToPierce:
				return "Chance to <color=magenta>Pierce</color> + " + value + "%";
			case Affix.Drunk:
				return "<color=magenta>Drunk</color> Projectiles + " + value + "";
			case Affix.Knockback:
				return "<color=magenta>Knockback</color> Power + " + value + "";
			case Affix.Homing:
				return "<color=magenta>Homing</color> + " + value + "%";
			case Affix.ChanceToRicochet:
				return "Chance to <color=magenta>Ricochet</color> + " + value + "%";
			case Affix.ChanceToColorize:
				return "Chance to <color=magenta>Co</color><color=yellow>lo</color><color=green>ri</color><color=cyan>ze</color> + " + value + "%";
			case Affix.Thorns:
				return "<color=cyan>Damage Returned</color> + " + value + "";
			default:
				// Unlisted affixes fall back to the enum name and the raw value.
				return "" + affix + ": " + value;
			}
		}
}
