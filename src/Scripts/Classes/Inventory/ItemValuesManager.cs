/*
 * Loads the item tuning tables at startup and exposes them through a static instance. Awake reads
 * six PlayerPrefs flags, sets instance, then fills each table from a CSV in the Mods folder when
 * its flag is on and the file exists, otherwise from the default TextAsset. Each loader splits the
 * text into a grid, skips the header and rows with an empty first cell, and drops any row that
 * fails to parse after logging it. Payloads become a flat list; the other row types are grouped by
 * first column into lists, and affixes map each Affix to one AffixAttribute.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

[System.Serializable]
public class ItemValuesManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared on quit. Item constructors such as Icebreaker's read the tables
	/// through it, so they only work after Awake has run.
	/// </summary>
	[System.NonSerialized]
	public static ItemValuesManager instance;
	/// <summary>
	/// Each default asset is the fallback used when its custom flag is off or its Mods file is
	/// missing.
	/// </summary>
	public TextAsset DefaultPayloadValues;
	public TextAsset DefaultUniquePayloadValues;
	public TextAsset DefaultWeaponValues;
	public TextAsset DefaultUniqueWeaponValues;
	public TextAsset DefaultAbilityValues;
	public TextAsset DefaultAffixValues;

	/// <summary>
	/// Each flag chooses the source of one table and also turns on per-row logging of what was
	/// parsed from it.
	/// </summary>
	private bool _useCustomPayloads = false;
	private bool _useCustomUniquePayloads = false;
	private bool _useCustomWeapons = false;
	private bool _useCustomUniqueWeapons = false;
	private bool _useCustomAbilities = false;
	private bool _useCustomAffixes = false;

	/// <summary>
	/// The Hashtables below are keyed by first-column strings, except CustomAffixes, which is keyed
	/// by boxed Affix values, so lookups there need the enum value rather than its name.
	/// </summary>
	public List<PayloadValues> CustomPayloads = new List<PayloadValues>();
	public Hashtable CustomUniquePayloads = new Hashtable();
	public Hashtable CustomWeapons = new Hashtable();
	public Hashtable CustomUniqueWeapons = new Hashtable();
	public Hashtable CustomAbilities = new Hashtable();
	public Hashtable CustomAffixes = new Hashtable();

	/// <summary>
	/// Prefs must be read before LoadItemValues, because the flags decide which source each table
	/// is loaded from.
	/// </summary>
	public void Awake () {
		ReadPlayerPrefs();
		
		instance = this;
		if (instance == null)
			Debug.Log("Could not locate a ItemValuesManager object.\n" + "You must have exactly one ItemValuesManager in the scene.");
		LoadItemValues();
	}

	/// <summary>
	/// Drops the static reference when the application quits.
	/// </summary>
	public void OnApplicationQuit() {
		instance = null;
	}
	
	/// <summary>
	/// Every flag defaults to false, so without saved prefs all six tables come from the built-in
	/// assets.
	/// </summary>
	void ReadPlayerPrefs() {
		_useCustomPayloads = PlayerPrefsX.GetBool("Use Custom Payloads", false);
		_useCustomUniquePayloads = PlayerPrefsX.GetBool("Use Custom Unique Payloads", false);
		_useCustomWeapons = PlayerPrefsX.GetBool("Use Custom Weapons", false);
		_useCustomUniqueWeapons = PlayerPrefsX.GetBool("Use Custom Unique Weapons", false);
		_useCustomAbilities = PlayerPrefsX.GetBool("Use Custom Abilities", false);
		_useCustomAffixes = PlayerPrefsX.GetBool("Use Custom Affixes", false);
	}

	/// <summary>
	/// Logs one comma-joined line holding only the first name. It echoes custom rows and, for
	/// abilities, partial parses.
	/// </summary>
	void PrintPayloadValues(PayloadValues payload){
		Debug.Log(
			payload.names[0] + "," +
			payload.baseDamage + "," +
			payload.damageScale + "," +
			payload.variation + "," +
			payload.speedRatio + "," +
			payload.ramConsumed + "," +
			payload.projectileType + "," +
			payload.soundIndex + "," +
			payload.icon + "," +
			payload.specialProperties);
	}

	/// <summary>
	/// Each of the six blocks below follows the same pattern. The reader is closed before parsing,
	/// so the file is not held open while rows are processed.
	/// </summary>
	public virtual void LoadItemValues(){
		string path;
		StreamReader reader;
		string csv; //file contents.
		
		//Load Payload values into CustomPayloads
		if(!_useCustomPayloads)
			LoadPayloadValues(DefaultPayloadValues.text);
		else{
			// The Mods folder sits under Application.dataPath, so its location follows wherever
			// the build keeps its data.
			path = Application.dataPath + "/Mods/payloads.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom payload values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();

				LoadPayloadValues(csv);
			}
			else{
				Debug.Log("Custom payload values not found, using default.");
				LoadPayloadValues(DefaultPayloadValues.text);
			}
		}

		//Load Unique Payload values into CustomUniquePayloads
		if(!_useCustomUniquePayloads){
			LoadUniquePayloadValues(DefaultUniquePayloadValues.text);
		}
		else{
			path = Application.dataPath + "/Mods/unique_payloads.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom Unique payload values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();
				LoadUniquePayloadValues(csv);
			}
			else{
				Debug.Log("Custom Unique payload values not found, using default.");
				LoadUniquePayloadValues(DefaultUniquePayloadValues.text);
			}
		}
		
		//Load weapon values
		if(!_useCustomWeapons)
			LoadWeaponValues(DefaultWeaponValues.text);
		else{
			path = Application.dataPath + "/Mods/weapons.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom weapon values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();

				LoadWeaponValues(csv);
			}
			else{
				Debug.Log("Custom weapon values not found, using default.");
				LoadWeaponValues(DefaultWeaponValues.text);
			}
		}

		//Load Unique weapon values
		if(!_useCustomUniqueWeapons){
			LoadUniqueWeaponValues(DefaultUniqueWeaponValues.text);
		}
		else{
			path = Application.dataPath + "/Mods/unique_weapons.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom Unique weapon values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();
				LoadUniqueWeaponValues(csv);
			}
			else{
				Debug.Log("Custom Unique weapon values not found, using default.");
				LoadUniqueWeaponValues(DefaultUniqueWeaponValues.text);
			}
		}

		//Load other abilities
		if(!_useCustomAbilities){
			LoadAbilities(DefaultAbilityValues.text);
		}
		else{
			path = Application.dataPath + "/Mods/abilities.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom ability values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();
				LoadAbilities(csv);
			}
			else{
				Debug.Log("Custom ability values not found, using default.");
				LoadAbilities(DefaultAbilityValues.text);
			}
		}

		//Load Affixes
		if(!_useCustomAffixes){
			LoadAffixes(DefaultAffixValues.text);
		}
		else{
			path = Application.dataPath + "/Mods/affixes.csv";
			if(File.Exists(path)){
				Debug.Log("Using custom affix values: " + path);
				reader = File.OpenText(path);
				csv = reader.ReadToEnd();
				reader.Close();
				LoadAffixes(csv);
			}
			else{
				Debug.Log("Custom affix values not found, using default.");
				LoadAffixes(DefaultAffixValues.text);
			}
		}
	}

	void LoadPayloadValues(string csv){
		
		// Replaces the list on every call, so reloading discards earlier payloads. The Hashtable
		// loaders below instead append to any lists already present.
		CustomPayloads = new List<PayloadValues>();
		
		// Split the whole csv file into lines, and those lines into values.
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		//Loop over each line, making PayloadValues objects and adding them to the arrays.
		//Skip the first line, since it contains the field names
		for (int i = 1; i < fieldStrings.GetLength(1); i++){
		
			//If the first entry in the row is empty, skip this row.
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}

			//Otherwise, we handle each item and add it to the payload list.
			PayloadValues newValues = new PayloadValues();
			
			// Any exception in this block skips only this row; earlier rows stay loaded.
			try{
				//Name is in 0-4.
				for (int column = 0; column <= 4; column++)
					newValues.names[column] = fieldStrings[column, i];
			
				// Invariant culture means the decimal separator is always '.', whatever the
				// machine's locale.
				newValues.baseDamage = float.Parse(fieldStrings[5,i], CultureInfo.InvariantCulture);
				newValues.damageScale = float.Parse(fieldStrings[6,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[7,i], CultureInfo.InvariantCulture);
				// Floored at 0.05 because item cooldowns divide by it, e.g. Icebreaker's
				// 1/speedRatio; a value of 0 would otherwise give an infinite cooldown.
				newValues.speedRatio = Mathf.Max(0.05f, float.Parse(fieldStrings[8,i], CultureInfo.InvariantCulture));
				newValues.ramConsumed = float.Parse(fieldStrings[9,i], CultureInfo.InvariantCulture);
				// Enum.Parse throws on a name that the enum lacks, which sends the row to the
				// catch and drops it.
				newValues.projectileType = (PayloadIndex)System.Enum.Parse(typeof(PayloadIndex), fieldStrings[10,i]);
				newValues.soundIndex = (LaserSoundIndex)System.Enum.Parse(typeof(LaserSoundIndex), fieldStrings[11,i]);
				newValues.icon = (IconIndex)System.Enum.Parse(typeof(IconIndex), fieldStrings[12,i]);
				
				// An empty cell leaves specialProperties at its default; otherwise the newline
				// lets tooltips append it directly.
				if (!string.IsNullOrEmpty(fieldStrings[13,i]))
					newValues.specialProperties = fieldStrings[13,i] + "\n";
				
				//Handle affixes
				//Affixes are from 14-18, in the format of Name-Value.
				//			Ex:  Totally Robust, worth 3 damage, is entered as "RobustDamage-3"
				for (int column = 14; column <= 18; column++)
					if (!string.IsNullOrEmpty(fieldStrings[column,i])){
						// "RobustDamage-3" splits into "RobustDamage" and "3". A value that itself
						// contains '-', such as "-3", leaves an empty second piece, which fails to
						// parse and drops the row.
						string[] affixAndValue = fieldStrings[column, i].Split('-');
						Affix affix = (Affix)System.Enum.Parse(typeof(Affix), affixAndValue[0]);
						float value = float.Parse(affixAndValue[1], CultureInfo.InvariantCulture);
						newValues.affixes.Add(affix, value);
					}
			}
			catch (Exception e){
				// Logs the first cell of the bad row, whether a number was malformed or an enum
				// name was unknown.
				Debug.Log("Error on key " + fieldStrings[0,i]);
				continue;
			}
			// Only rows that parsed completely reach this point.
			CustomPayloads.Add(newValues);
			if(_useCustomPayloads)
				PrintPayloadValues(newValues);
		}
	}

	void LoadUniquePayloadValues(string csv){
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		// The grid is indexed [column,row], so GetLength(1) is the row count and row 0 is the
		// header.
		for (int i = 1; i < fieldStrings.GetLength(1); i++){
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}
			PayloadValues newValues = new PayloadValues();
			// Column 0 is the grouping key. Column 1 is the single display name, copied into all
			// five rarity slots.
			string name = fieldStrings[0,i];
			try{
				//Name is in 0-4.
				for (int n = 0; n <= 4; n++)
					newValues.names[n] = fieldStrings[1, i];
			
				// Because there is one name column instead of five, every later field sits three
				// columns left of the general payload layout.
				newValues.baseDamage = float.Parse(fieldStrings[2,i], CultureInfo.InvariantCulture);
				newValues.damageScale = float.Parse(fieldStrings[3,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[4,i], CultureInfo.InvariantCulture);
				newValues.speedRatio = Mathf.Max(0.05f, float.Parse(fieldStrings[5,i], CultureInfo.InvariantCulture));
				newValues.ramConsumed = float.Parse(fieldStrings[6,i], CultureInfo.InvariantCulture);
				newValues.projectileType = (PayloadIndex)System.Enum.Parse(typeof(PayloadIndex), fieldStrings[7,i]);
				newValues.soundIndex = (LaserSoundIndex)System.Enum.Parse(typeof(LaserSoundIndex), fieldStrings[8,i]);
				newValues.icon = (IconIndex)System.Enum.Parse(typeof(IconIndex), fieldStrings[9,i]);
				
				if (!string.IsNullOrEmpty(fieldStrings[10,i]))
					newValues.specialProperties = fieldStrings[10,i] + "\n";
				
				//Affixes are from 11-15, in the format of Name-Value.
				//			Ex:  Totally Robust, worth 3 damage, is entered as "RobustDamage-3"
				for (int column = 11; column <= 15; column++)
					if (!string.IsNullOrEmpty(fieldStrings[column,i])){
						string[] affixAndValue = fieldStrings[column, i].Split('-');
						Affix affix = (Affix)System.Enum.Parse(typeof(Affix), affixAndValue[0]);
						float value = float.Parse(affixAndValue[1], CultureInfo.InvariantCulture);
						newValues.affixes.Add(affix, value);
					}
			}
			catch (Exception e){
				Debug.Log("Error on key " + name);
				continue;
			}
			
			// Rows sharing a key accumulate into one list, so a key with three rows gives three
			// variants to choose from.
			if (!CustomUniquePayloads.ContainsKey(name))
				CustomUniquePayloads[name] = new List<PayloadValues>();
			List<PayloadValues> tempList = CustomUniquePayloads[name] as List<PayloadValues>;
			tempList.Add(newValues);
			CustomUniquePayloads[name] = tempList;
			if(_useCustomUniquePayloads)
				PrintPayloadValues(newValues);
		}
	}

	void LoadWeaponValues(string csv){
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		for (int i = 1; i < fieldStrings.GetLength(1); i++){
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}
			PayloadValues newValues = new PayloadValues();
			// Column 0 is the weapon category. The names take columns 1 to 5, so every later field
			// is one column right of the payload layout.
			string category = fieldStrings[0,i];
			try{
				//Name is in 0-4.
				for (int column = 1; column <= 5; column++)
					newValues.names[column-1] = fieldStrings[column, i];
			
				newValues.baseDamage = float.Parse(fieldStrings[6,i], CultureInfo.InvariantCulture);
				newValues.damageScale = float.Parse(fieldStrings[7,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[8,i], CultureInfo.InvariantCulture);
				newValues.speedRatio = Mathf.Max(0.05f, float.Parse(fieldStrings[9,i], CultureInfo.InvariantCulture));
				newValues.ramConsumed = float.Parse(fieldStrings[10,i], CultureInfo.InvariantCulture);
				newValues.projectileType = (PayloadIndex)System.Enum.Parse(typeof(PayloadIndex), fieldStrings[11,i]);
				newValues.soundIndex = (LaserSoundIndex)System.Enum.Parse(typeof(LaserSoundIndex), fieldStrings[12,i]);
				newValues.icon = (IconIndex)System.Enum.Parse(typeof(IconIndex), fieldStrings[13,i]);
				
				if (!string.IsNullOrEmpty(fieldStrings[14,i]))
					newValues.specialProperties = fieldStrings[14,i] + "\n";
				
				//Affixes are from 15-19, in the format of Name-Value.
				//			Ex:  Totally Robust, worth 3 damage, is entered as "RobustDamage-3"
				for (int column = 15; column <= 19; column++)
					if (!string.IsNullOrEmpty(fieldStrings[column,i])){
						string[] affixAndValue = fieldStrings[column, i].Split('-');
						Affix affix = (Affix)System.Enum.Parse(typeof(Affix), affixAndValue[0]);
						float value = float.Parse(affixAndValue[1], CultureInfo.InvariantCulture);
						newValues.affixes.Add(affix, value);
					}
			}
			catch (Exception e){
				Debug.Log("Error on key " + category);
				continue;
			}
			
			// Same grouping as unique payloads: every valid row with this category joins the
			// category's list.
			if (!CustomWeapons.ContainsKey(category))
				CustomWeapons[category] = new List<PayloadValues>();
			List<PayloadValues> tempList = CustomWeapons[category] as List<PayloadValues>;
			tempList.Add(newValues);
			CustomWeapons[category] = tempList;
			if(_useCustomWeapons)
				PrintPayloadValues(newValues);
		}
	}
	void LoadUniqueWeaponValues(string csv){
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		for (int i = 1; i < fieldStrings.GetLength(1); i++){
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}
			PayloadValues newValues = new PayloadValues();
			// Column 0 is the key and column 1 is a single name reused for all five slots, the
			// same layout as unique payloads.
			string category = fieldStrings[0,i];
			try{
				//Name is in 0-4.
				for (int n = 1; n <= 5; n++)
					newValues.names[n-1] = fieldStrings[1, i];
			
				newValues.baseDamage = float.Parse(fieldStrings[2,i], CultureInfo.InvariantCulture);
				newValues.damageScale = float.Parse(fieldStrings[3,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[4,i], CultureInfo.InvariantCulture);
				newValues.speedRatio = Mathf.Max(0.05f, float.Parse(fieldStrings[5,i], CultureInfo.InvariantCulture));
				newValues.ramConsumed = float.Parse(fieldStrings[6,i], CultureInfo.InvariantCulture);
				newValues.projectileType = (PayloadIndex)System.Enum.Parse(typeof(PayloadIndex), fieldStrings[7,i]);
				newValues.soundIndex = (LaserSoundIndex)System.Enum.Parse(typeof(LaserSoundIndex), fieldStrings[8,i]);
				newValues.icon = (IconIndex)System.Enum.Parse(typeof(IconIndex), fieldStrings[9,i]);
				
				if (!string.IsNullOrEmpty(fieldStrings[10,i]))
					newValues.specialProperties = fieldStrings[10,i] + "\n";
				
				//Affixes are from 11-15, in the format of Name-Value.
				//			Ex:  Totally Robust, worth 3 damage, is entered as "RobustDamage-3"
				for (int column = 11; column <= 15; column++)
					if (!string.IsNullOrEmpty(fieldStrings[column,i])){
						string[] affixAndValue = fieldStrings[column, i].Split('-');
						Affix affix = (Affix)System.Enum.Parse(typeof(Affix), affixAndValue[0]);
						float value = float.Parse(affixAndValue[1], CultureInfo.InvariantCulture);
						newValues.affixes.Add(affix, value);
					}
			}
			catch (Exception e){
				Debug.Log("Error on key " + category);
				continue;
			}
			
			if (!CustomUniqueWeapons.ContainsKey(category))
				CustomUniqueWeapons[category] = new List<PayloadValues>();
			List<PayloadValues> tempList = CustomUniqueWeapons[category] as List<PayloadValues>;
			tempList.Add(newValues);
			CustomUniqueWeapons[category] = tempList;
			if(_useCustomUniqueWeapons)
				PrintPayloadValues(newValues);
		}
	}

	void LoadAbilities(string csv){
		
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		for (int i = 1; i < fieldStrings.GetLength(1); i++){
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}
			PayloadValues newValues = new PayloadValues();
			string category = fieldStrings[0,i];
			// Abilities share the weapon layout up to RAM, but they have no projectile or sound
			// columns.
			try{
				//Name is in 0-4.
				for (int column = 1; column <= 5; column++)
					newValues.names[column-1] = fieldStrings[column, i];
			
				newValues.baseDamage = float.Parse(fieldStrings[6,i], CultureInfo.InvariantCulture);
				newValues.damageScale = float.Parse(fieldStrings[7,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[8,i], CultureInfo.InvariantCulture);
				newValues.speedRatio = Mathf.Max(0.05f, float.Parse(fieldStrings[9,i], CultureInfo.InvariantCulture));
				newValues.ramConsumed = float.Parse(fieldStrings[10,i], CultureInfo.InvariantCulture);
				// Projectile and sound are fixed to Laser, and the icon moves up to column 11.
				newValues.projectileType = PayloadIndex.Laser;
				newValues.soundIndex = LaserSoundIndex.Laser;
				newValues.icon = (IconIndex)System.Enum.Parse(typeof(IconIndex), fieldStrings[11,i]);
				
				if (!string.IsNullOrEmpty(fieldStrings[12,i]))
					newValues.specialProperties = fieldStrings[12,i] + "\n";
				
				//Affixes are from 13-17, in the format of Name-Value.
				//			Ex:  Totally Robust, worth 3 damage, is entered as "RobustDamage-3"
				for (int column = 13; column <= 17; column++)
					if (!string.IsNullOrEmpty(fieldStrings[column,i])){
						string[] affixAndValue = fieldStrings[column, i].Split('-');
						Affix affix = (Affix)System.Enum.Parse(typeof(Affix), affixAndValue[0]);
						float value = float.Parse(affixAndValue[1], CultureInfo.InvariantCulture);
						newValues.affixes.Add(affix, value);
					}
			}
			catch (Exception e){
				Debug.Log("Error on key " + category + ". See partial parse below.");
				// A failed ability row also prints the fields parsed before the failure; later
				// fields keep their PayloadValues defaults.
				PrintPayloadValues(newValues);
				continue;
			}
			
			// The "Icebreaker" category collected here is the list that Icebreaker's constructor
			// picks from.
			if (!CustomAbilities.ContainsKey(category))
				CustomAbilities[category] = new List<PayloadValues>();
			List<PayloadValues> tempList = CustomAbilities[category] as List<PayloadValues>;
			tempList.Add(newValues);
			CustomAbilities[category] = tempList;
			if(_useCustomAbilities)
				PrintPayloadValues(newValues);
		}
	}

	void LoadAffixes(string csv){
		string[,] fieldStrings = CSVReader.SplitCsvGrid(csv);

		for (int i = 1; i < fieldStrings.GetLength(1); i++){
			if (string.IsNullOrEmpty(fieldStrings[0,i])){
				continue;
			}
			AffixAttribute newValues = new AffixAttribute();
			// Starts as the raw string, so the error log can still show the name when Enum.Parse
			// fails.
			object affix = fieldStrings[0,i];
			try{
				affix = System.Enum.Parse(typeof(Affix), fieldStrings[0,i]);
				newValues.affix = (Affix)affix;
				// Columns 1 to 5 hold base, scale, max, variation and rarity, all parsed as
				// invariant-culture floats.
				newValues.@base = float.Parse(fieldStrings[1,i], CultureInfo.InvariantCulture);
				newValues.scale = float.Parse(fieldStrings[2,i], CultureInfo.InvariantCulture);
				newValues.max = float.Parse(fieldStrings[3,i], CultureInfo.InvariantCulture);
				newValues.variation = float.Parse(fieldStrings[4,i], CultureInfo.InvariantCulture);
				newValues.rarity = float.Parse(fieldStrings[5,i], CultureInfo.InvariantCulture);
			}
			catch (Exception e){
				Debug.Log("Error on key " + affix);
				continue;
			}
			
			// Keyed by the parsed enum value. A repeated affix row overwrites the earlier one
			// instead of adding to it.
			CustomAffixes[affix] = newValues;
			// Printed through AffixAttribute's own string conversion.
			if(_useCustomAffixes)
				Debug.Log(newValues);
		}
	}

}
