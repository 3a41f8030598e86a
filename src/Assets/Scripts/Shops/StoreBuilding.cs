/*
 * Runs a shop building with 24 item slots, regenerated every 60 seconds of running game time. Its
 * random name decides which item categories it stocks. The shop GUI opens it unless it is being
 * hacked. Items are taken out and put back by slot index, and destroying the building drops every
 * stocked item as a pickup. Regeneration and AddItem both sort the slots, so an index taken before
 * a sort may point to a different item.
 */
using UnityEngine;

[System.Serializable]
public class StoreBuilding : BuildingManager {
	
	const int MAX_STORE_ITEMS = 24;
	int NUM_ITEMS;
	
	float REFRESH_TIME = 60f;
	float refreshCounter;
	
	Item[] StoreInventory = new Item[MAX_STORE_ITEMS];
	bool SellPayloads, SellIcebreakers, SellMinions, SellMods;
	
	public override void Start () {
		base.Start ();
		CreateItemList();
	}
	
	public override void Update () {
		base.Update();
		
		if(GameStateMachine.instance.getstate() == GameState.Running) {
			refreshCounter += Time.deltaTime;
			
			if(refreshCounter >= REFRESH_TIME) {
				CreateItemList();
				refreshCounter = 0f;
			}
		}
	}
	
	public virtual Item[] getInventory() {
		return StoreInventory;
	}
	
	protected override void Randomize() {
		ColorizeBuilding();
		RandomNameAndType();
	}
	
	void CreateItemList() {
		// The integer Random.Range excludes its maximum, so a store holds 20 to 24 items.
		NUM_ITEMS = Random.Range(MAX_STORE_ITEMS - 4, MAX_STORE_ITEMS + 1);
		
		for (int i = 0; i < MAX_STORE_ITEMS; i++) {
			if(i < NUM_ITEMS) {
				
				// Picks a lower level between LootLevel minus 500 and LootLevel minus 1, clamped
				// to at least 1. With LootLevel 300, any negative roll becomes 1.
				int lowerBracket = Random.Range(LootLevel - 500, LootLevel);
				lowerBracket = Mathf.Max(1, lowerBracket);
				StoreInventory[i] = ItemGenerator.CreateItem(SellPayloads, SellIcebreakers, SellMinions, SellMods, RarityType.Any, 0, lowerBracket);
			}
			else
				StoreInventory[i] = null;
		}
		
		SortInventory();
	}
	
	void SortInventory() {
		// Empty slots are sorted along with items, so the comparison receives null entries.
		System.Array.Sort(StoreInventory, Item.ItemComparison);
	}
	
	protected override void DropLoot () {
		AchievementManager.instance.Achieve(AchievementIndex.SmashTheState);
		for (int i = 0; i < MAX_STORE_ITEMS; i++) {
			
			if(StoreInventory[i] == null)
				continue;
			
			Vector3 spawnPoint = transform.position;
			// Every pickup spawns at the building's x and z, at height 1.
			spawnPoint.y = 1f;
			GameObject pu = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), spawnPoint, Quaternion.identity);
			pu.SendMessage("setItem", StoreInventory[i]);
		}
	}
	
	public virtual bool AddItem (Item item) {
		// Fills the first empty slot, or returns false when all 24 are full. The sort that follows
		// may move the new item.
		for (int i = 0; i < MAX_STORE_ITEMS; i++) {
			if(StoreInventory[i] == null) {
				StoreInventory[i] = item;
				SortInventory();
				return true;
			}
		}
		
		return false;
	}
	
	public virtual bool AddItem (Item item, ItemPosition ItemLastPosition) {
		// Returns an item to its exact former slot only if it came from this store and that slot
		// is still empty. No sort runs, so the slot keeps its position.
		if(ItemLastPosition.Origin == ItemOrigin.Store &&
			ItemLastPosition.Store == this &&
			StoreInventory[ItemLastPosition.Index] == null) {
			
			StoreInventory[ItemLastPosition.Index] = item;
			return true;
		}
		return false;
	}
	
	public virtual Item PickUpItem (int index) {
		if(StoreInventory[index] == null) {
			return null;
		}
		
		Item item = StoreInventory[index];
		StoreInventory[index] = null;
		return item;
	}
	
	public virtual void RemoveItemAtIndex (int index) {
		StoreInventory[index] = null;
	}
	
	public virtual void OpenStore() {
		// A store being hacked cannot be opened.
		if(State == BuildingState.BeingHacked)
			return;
		
		ShopGUI.instance.setStore(this);
		GameStateMachine.instance.setstate_shopping();
	}
	
	protected virtual void RandomNameAndType() {
		// One word from each list gives 10 × 10 × 5 = 500 name combinations.
		string[] firstWords = new string[]{
			"Johnny's",
			"Finnish",
			"Zero's",
			"Barbarossa's",
			"Hiro's",
			"Upgrayedd's",
			"Quillon's",
			"Geordi's",
			"Rankin's",
			"Old Tinker's"
		};
		
		string[] middleWords = new string[]{
			" Munitions",
			" Silicon",
			" Software",
			" Hardware",
			" General",
			" Supplies",
			" Console Jockey",
			" Cowboy",
			" Daemon",
			" Icebreaker"
		};
		
		string[] endWords = new string[]{
			" Store",
			" Shop",
			" Exchange",
			" Market",
			" Surplus"
		};
		
		string storeName = "";
		storeName += firstWords[Random.Range(0, firstWords.Length)];
		storeName += middleWords[Random.Range(0, middleWords.Length)];
		storeName += endWords[Random.Range(0, endWords.Length)];
		
		// Tested in order, so the first match decides. Names with the other middle words stock
		// every category.
		if(storeName.Contains("Munitions"))
			SellPayloads = true;
		else if(storeName.Contains("Software")) {
			SellPayloads = true;
			SellIcebreakers = true;
			SellMinions = true;
		}
		else if(storeName.Contains("Hardware") || storeName.Contains("Silicon"))
			SellMods = true;
		
		else if(storeName.Contains("Daemon"))
			SellMinions = true;
		else if(storeName.Contains("Icebreaker"))
			SellIcebreakers = true;
		else {
			SellPayloads = true;
			SellIcebreakers = true;
			SellMinions = true;
			SellMods = true;
		}
		
		// Special shops!
		int RNG_MAX = 25;
		// Five of the 25 rolls (20%) replace the name and categories with a fixed special shop.
		int rng = Random.Range(0, RNG_MAX);
		switch(rng) {
			case 0:
				storeName = "Nullbyte's Neural Boost";
				SellPayloads = false;
				SellIcebreakers = false;
				SellMinions = false;
				SellMods = true;
				break;
			case 1:
				storeName = "Mister Armory";
				SellPayloads = true;
				SellIcebreakers = false;
				SellMinions = false;
				SellMods = false;
				break;
			case 2:
				storeName = "Dorvan's Bioimplants";
				SellPayloads = false;
				SellIcebreakers = false;
				SellMinions = false;
				SellMods = true;
				break;
			case 3:
				storeName = "Tamlin's Intrusion Kits";
				SellPayloads = false;
				SellIcebreakers = true;
				SellMinions = false;
				SellMods = true;
				break;
			case 4:
				storeName = "Vell Orran's Code Clinic";
				SellPayloads = false;
				SellIcebreakers = true;
				SellMinions = false;
				SellMods = true;
				break;
		}
		
		Name = storeName;
		// Copies the store name to the GameObject name too.
		name = Name;
	}
}
