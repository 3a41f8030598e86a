/*
 * Draws the shop screen while the game is in the Shopping state, using Unity's immediate-mode GUI.
 * It has four windows: the player's equipped deck and inventory, the store's stock or buy-back
 * list, a stats panel and a shortcuts panel. Every click-and-drag goes through one shared held
 * item, PickedUpItem, and its origin, ItemLastPosition. Dropping the held item elsewhere sells it,
 * buys it, equips it or moves it. RestorePickedUpItem puts it back wherever it came from. That
 * call runs before any state change, so an item is never left in the player's hand when the screen
 * closes.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ShopGUI : MonoBehaviour {

    [System.NonSerialized]
    public static ShopGUI instance;

    /// <summary>
    /// The store whose stock is shown; setStore must run before OnGUI draws the store window, which
    /// reads its name and inventory.
    /// </summary>
    private StoreBuilding store;
    /// <summary>
    /// Array returned by the store when setStore runs; the store grid reads this array, not the
    /// store object, so slot i here is the index passed to store.PickUpItem.
    /// </summary>
    private Item[] storeInventory;

    /// <summary>
    /// Items the player has sold in this shop (UnityScript Array of Item), kept so they can be
    /// bought back at their plain value.
    /// </summary>
    private Array _buybackItems;

    private Transform Player;
    private InventoryControl inventory;

    /// <summary>
    /// Window ID under the mouse, or -1 for none; SetToolTip only stores a tooltip from the window
    /// with this ID.
    /// </summary>
    private int _focusedWindow = -1;

    private int _buttonWidth = 45;
    private int _buttonHeight = 45;

    private string _toolTip = string.Empty;
    private string _compareToolTip = string.Empty;

    private GUISkin skin;

    /// <summary>
    /// Window IDs must differ from each other, because Unity keys window state by ID.
    /// </summary>
    private int INVENTORY_WINDOW_ID = 1;
    private int _inventoryColumns = 9;
    private Rect _inventoryWindowRect = new Rect(315, 10, 435, 370);
    private bool _delete;

    private int STORE_WINDOW_ID = 3;
    private int _storeColumns = 6;
    private Rect _storeWindowRect = new Rect(10, 10, 300, 275);

    private Vector2 scrollPosition = Vector2.zero;
    private bool _buyback;
    private Vector2 _buybackScroll = Vector2.zero;

    private int AFFIX_WINDOW_ID = 2;
    private Rect _affixWindowRect = new Rect(750, 10, 250, 100);
    private bool _maximizeAffixWindow = true;
    private Vector2 _affixScroll = Vector2.zero;

    private int RETURN_WINDOW_ID = 10;
    private Rect _returnWindowRect = new Rect(10, 1200, 10, 10);

    /// <summary>
    /// The item the player is holding. While it is non-null, no slot will pick up another, and
    /// RestorePickedUpItem can return it using ItemLastPosition.
    /// </summary>
    private Item PickedUpItem;
    /// <summary>
    /// Where the held item came from (origin, slot index and, for store items, the store); it
    /// decides whether a drop sells, refunds or restores.
    /// </summary>
    private ItemPosition ItemLastPosition;

    /// <summary>
    /// Store prices are shown as this multiple of item value; an item worth 25 is listed at 4 * 25
    /// = 100 bitcreds, while selling it back pays 25.
    /// </summary>
    private int BUY_MULTIPLIER = 4;

    public void OnApplicationQuit()
    {
        // Clears the static so no stale reference to this component survives shutdown.
        instance = null;
    }

    public void Awake()
    {
        SetupLinks ();

        // Buy-back list starts empty for each new ShopGUI.
        _buybackItems = new Array ();
    }

    public void SetupLinks()
    {
        // Without the state machine there is nothing to link; OnGUI will call this again while
        // Player is still unset.
        if (!GameStateMachine.instance)
            return;

        Player = GameStateMachine.instance.GetPlayer();

        inventory = GameStateMachine.instance.GetInventory();

    }

    /// <summary>
    /// Must be called before the shop opens, since StoreWindow reads storeInventory and OnGUI
    /// titles the window with store.getName().
    /// </summary>
    public void setStore(StoreBuilding newStore) {

		store = newStore;
		storeInventory = store.getInventory();

	}

    public void Update()
    {
        // Letting go of Sprint drops the captured comparison tooltip so the next hover can capture
        // a fresh one.
        if (Input.GetButtonUp("Sprint"))
            _compareToolTip = string.Empty;
    }

    public void OnGUI()
    {
        // When links are missing, this GUI pass only retries SetupLinks and draws nothing.
        if(!Player)
            SetupLinks();
        else if (GameStateMachine.instance.getstate() == GameState.Shopping)
        {
            skin = PrefabContainer.instance.getSolidSkin();

            if (skin)
                GUI.skin = skin;

            // Menu or Jump closes the shop, restoring any held item first through LeaveWindow.
            if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump"))
                LeaveWindow();

            if (Input.GetButtonDown("Talents"))
            {
                // Held item is returned before switching to the talent screen so it is not lost.
                RestorePickedUpItem();
                GameStateMachine.instance.setstate_leveling();
            }

            // While an item is held, its icon is drawn instead of tooltips.
            if(PickedUpItem != null)
                GUIHelper.DisplayPickedUpItem(PickedUpItem);
            else
                GUIHelper.DisplayToolTips(_toolTip, _compareToolTip);

            // Focus is worked out before the windows draw, so each window's SetToolTip call knows
            // whether it owns the mouse.
            SetFocusedWindow();

            GUI.backgroundColor = Color.cyan;

            GUI.BeginGroup(_inventoryWindowRect);
            _inventoryWindowRect = GUIHelper.ClampToScreen(GUI.Window(INVENTORY_WINDOW_ID, _inventoryWindowRect, InventoryWindow, "Deck (Equipped Ware)"));
            GUI.EndGroup();

            GUI.BeginGroup(_storeWindowRect);
            _storeWindowRect = GUIHelper.ClampToScreen(GUI.Window(STORE_WINDOW_ID, _storeWindowRect, StoreWindow, store.getName()));
            GUI.EndGroup();

            _affixWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(AFFIX_WINDOW_ID, _affixWindowRect, AffixWindow, "Total Stats"));

            _returnWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(RETURN_WINDOW_ID, _returnWindowRect, ReturnWindow, "Shortcuts"));
        }
    }

    public void SetFocusedWindow()
    {
        _focusedWindow = -1;

        // Checked in this order, so where windows overlap the inventory wins, then the store, then
        // shortcuts; the stats window is never the focused one.
        if (_inventoryWindowRect.Contains(Event.current.mousePosition))
            _focusedWindow = INVENTORY_WINDOW_ID;
        else if (_storeWindowRect.Contains(Event.current.mousePosition))
            _focusedWindow = STORE_WINDOW_ID;
        else if (_returnWindowRect.Contains(Event.current.mousePosition))
            _focusedWindow = RETURN_WINDOW_ID;
    }

    /// <summary>
    /// Top button toggles between store stock and the buy-back list; both grids share the same
    /// click rules: right-click or shift-click acts at once, left-click picks up, left-release
    /// drops.
    /// </summary>
    void StoreWindow(int id)
    {
        if (!_buyback)
        {
            if (GUI.Button(new Rect(120, 20, 175, 20), "Click here to buy back"))
                _buyback = true;
        }
        else
        {
            if (GUI.Button(new Rect(120, 20, 175, 20), "Click here to buy from store"))
                _buyback = false;
        }

        if (_buyback)
        {
            GUI.Label(new Rect(10, 35, 100, 20), "Buy Back");

            GUI.backgroundColor = Color.cyan;

            // At least 24 slots are drawn; slots beyond the list show an empty icon.
            int capacity = Mathf.Max(_buybackItems.length, 24);

            if (_buybackItems.length > 24)
            {
                // Trims from the front until only 24 buy-back entries remain.
                while (_buybackItems.length > 24)
                    _buybackItems.RemoveAt(0);
            }

            for (int i = 0; i < capacity; i++)
            {
                // Integer division gives the row; with 6 columns, i = 8 gives Row 1 and Col 2.
                // That places the button at x = 45 * 2 + 15 = 105 and y = 45 * 1 + 55 = 100.
                float Row = Mathf.Floor(i / _storeColumns);
                float Col = i - (Row * _storeColumns);

                Item item = null;

                if (i < _buybackItems.length)
                    item = (Item)_buybackItems[i];

                Texture2D icon = null;

                string toolTip = string.Empty;

                if (item != null)
                {
                    GUI.backgroundColor = GUIHelper.TintByRarity(item);

                    icon = item.getIcon();

                    toolTip = item.ToolTip();
                    // Drops the tooltip text from one character before "Sell Value" onward, then
                    // appends the buy price.
                    toolTip = toolTip.Substring(0, toolTip.IndexOf("Sell Value") - 1);
                    // Buy-back price is the plain item value, not BUY_MULTIPLIER times it.
                    toolTip = toolTip + "\nBuy for: " + item.getValue() + " bitcreds";
                }
                else
                {
                    GUI.backgroundColor = Color.clear;

                    icon = PrefabContainer.instance.getIcon(0);
                }

                Rect buttonPos = new Rect(_buttonWidth * Col + 15, _buttonHeight * Row + 55, _buttonWidth, _buttonHeight);

                GUI.Button(buttonPos, new GUIContent(icon, toolTip));

                if (buttonPos.Contains(Event.current.mousePosition))
                {
                    // Quick-buy: the item leaves the buy-back list and goes straight to the
                    // inventory, with its buy-back origin passed along.
                    if ((Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && Event.current.shift)) && PickedUpItem == null && item != null)
                    {
                        PickedUpItem = (Item)_buybackItems[i];
                        _buybackItems.RemoveAt(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Buyback, i, store);

                        if (inventory.AddItem(PickedUpItem, ItemLastPosition))
                            SoundManager.Play(PrefabContainer.instance.getCoinSound());
                        else
                        {
                            // When the inventory refuses the item, it is appended back to the list
                            // and the list re-sorted, so its slot index may change.
                            _buybackItems.Add(PickedUpItem);
                            _buybackItems.Sort((item1, item2) => Item.ItemComparison((Item)item1, (Item)item2));
                            PickedUpItem = null;
                            SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                        }

                        PickedUpItem = null;

                        // Clears input state for the rest of the frame so later slots and windows
                        // do not see the same click.
                        Input.ResetInputAxes();
                    }
                    else if (Input.GetMouseButtonDown(0) && PickedUpItem == null && item != null)
                    {
                        // Plain left-click holds the item; it stays out of the list until it is
                        // dropped or restored.
                        PickedUpItem = (Item)_buybackItems[i];
                        _buybackItems.RemoveAt(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Buyback, i, store);
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }
                    else if (Input.GetMouseButtonDown(0) && PickedUpItem == null)
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());

                    // Releasing a held item over the store grid sells it if it came from the
                    // inventory or equipment; if it came from the store or buy-back, it is
                    // returned there.
                    if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
                        TrySellPickedUpItem(true);

                    // Captures the hovered tooltip once while Sprint is held; Update clears it on
                    // release.
                    if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
                        _compareToolTip = GUI.tooltip;
                }
            }
        }
        else
        {
            GUI.Label(new Rect(10, 35, 100, 20), "Shop Inventory");

            GUI.backgroundColor = Color.cyan;

            for (int i = 0; i < storeInventory.Length; i++)
            {
                float Row = Mathf.Floor(i / _storeColumns);
                float Col = i - (Row * _storeColumns);

                Item item = storeInventory[i];

                Texture2D icon = null;

                string toolTip = string.Empty;

                if (item != null)
                {
                    GUI.backgroundColor = GUIHelper.TintByRarity(item);

                    icon = item.getIcon();

                    toolTip = item.ToolTip();
                    toolTip = toolTip.Substring(0, toolTip.IndexOf("Sell Value") - 1);
                    // Store items are priced at BUY_MULTIPLIER times their value.
                    toolTip = toolTip + "\nBuy for: " + (BUY_MULTIPLIER * item.getValue()) + " bitcreds";
                }
                else
                {
                    GUI.backgroundColor = Color.clear;

                    icon = PrefabContainer.instance.getIcon(0);
                }

                Rect buttonPos = new Rect(_buttonWidth * Col + 15, _buttonHeight * Row + 55, _buttonWidth, _buttonHeight);

                GUI.Button(buttonPos, new GUIContent(icon, toolTip));

                if (buttonPos.Contains(Event.current.mousePosition))
                {
                    if ((Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && Event.current.shift)) && PickedUpItem == null && item != null)
                    {
                        // Quick-buy from stock: the item is taken from slot i of the store, and
                        // the store's AddItem puts it back if the inventory refuses it.
                        PickedUpItem = store.PickUpItem(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Store, i, store);

                        if (inventory.AddItem(PickedUpItem, ItemLastPosition))
                            SoundManager.Play(PrefabContainer.instance.getCoinSound());
                        else
                        {
                            store.AddItem(PickedUpItem, ItemLastPosition);
                            SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                        }

                        PickedUpItem = null;
                    }
                    else if (Input.GetMouseButtonDown(0) && PickedUpItem == null && item != null)
                    {
                        PickedUpItem = store.PickUpItem(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Store, i, store);
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }

                    if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
                        TrySellPickedUpItem(true);

                    if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
                        _compareToolTip = GUI.tooltip;
                }
            }
        }

        GUI.backgroundColor = Color.red;

        // Sells every main-inventory item in one click; equipped items are not touched.
        if (GUI.Button(new Rect(135, 245, 150, 20), "Sell All Inventory Items"))
            SellAllItems();

        GUI.backgroundColor = Color.cyan;

        SetToolTip(id);

        // Title-bar strip is made draggable first, then the whole window.
        GUI.DragWindow(new Rect(0, 0, 100000, 20));
        GUI.DragWindow();
    }

    void SellAllItems()
    {
        // A held item is sold first (or restored, if it came from the shop) so PickedUpItem is
        // free for the loop.
        if(PickedUpItem != null)
            TrySellPickedUpItem(false);

        for (int i = 0; i < inventory.MainInventory.Length; i++)
        {
            // Empty slots leave PickedUpItem null, and TrySellPickedUpItem skips those.
            PickedUpItem = inventory.PickUpInventoryItem(i);
            ItemLastPosition = new ItemPosition(ItemOrigin.Inventory, i);
            // Sells silently; a single coin sound plays after the loop.
            TrySellPickedUpItem(false);
        }

        SoundManager.Play(PrefabContainer.instance.getCoinSound());
    }

    /// <summary>
    /// Draws the equipment row with a control label under each slot; the labels array has 9
    /// entries, so Equipment.Length must not exceed 9.
    /// </summary>
    void DisplayDeckItems()
    {
        string[] numbers = new string[] { "L-Click", "R-Click", "1", "2", "3", "4", "5", "Shift", "Space" };

        for (int i = 0; i < inventory.Equipment.Length; i++)
        {
            Item item = inventory.Equipment[i];

            Texture2D icon = null;

            string toolTip = string.Empty;

            if (item != null)
            {
                GUI.backgroundColor = GUIHelper.TintByRarity(item);

                icon = item.getIcon();

                toolTip = item.ToolTip();
            }
            else
            {
                GUI.backgroundColor = Color.clear;

                icon = PrefabContainer.instance.getIcon(0);
            }

            Rect buttonPos = new Rect(_buttonWidth * i + 15, 20, _buttonWidth, _buttonHeight);

            GUI.Button(buttonPos, new GUIContent(icon, toolTip));

            if (buttonPos.Contains(Event.current.mousePosition))
            {
                // Right-click or shift-click unequips into the inventory; if the inventory
                // refuses, the item goes back to its equipment slot.
                if ((Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && Event.current.shift)) && PickedUpItem == null)
                {
                    PickedUpItem = inventory.PickUpEquippedItem(i);
                    ItemLastPosition = new ItemPosition(ItemOrigin.Equipment, i);

                    if (inventory.AddItem(PickedUpItem))
                    {
                        PickedUpItem = null;
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }
                    else
                    {
                        RestorePickedUpItem();
                        SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                    }
                }
                else if (Input.GetMouseButtonDown(0) && PickedUpItem == null)
                {
                    PickedUpItem = inventory.PickUpEquippedItem(i);
                    ItemLastPosition = new ItemPosition(ItemOrigin.Equipment, i);
                    SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                }

                if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
                {
                    // Dropping a held item on slot i tries to equip it there, using i as the
                    // EquipmentSlot value.
                    if (inventory.EquipItem(PickedUpItem, (EquipmentSlot)i, ItemLastPosition))
                    {
                        PickedUpItem = null;
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }
                    else
                    {
                        RestorePickedUpItem();
                        SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                    }
                }

                if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
                    _compareToolTip = GUI.tooltip;
            }

            // Label alignment is changed on the shared skin, so it is saved here and put back
            // after drawing.
            TextAnchor oldAlignment = GUI.skin.label.alignment;

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;

            GUI.Label(new Rect(15 + (_buttonWidth * i), 63, _buttonWidth, 30), numbers[i]);

            GUI.skin.label.alignment = oldAlignment;
        }
    }

    void InventoryWindow(int id)
    {
        if (skin)
            GUI.skin = skin;

        GUI.backgroundColor = Color.cyan;

        GUI.depth = 5;

        DisplayDeckItems();

        GUI.backgroundColor = Color.cyan;

        // Credits are read from the inventory on every GUI pass, so sales show at once.
        GUI.Label(new Rect(15, 85, 200, 25), "Bitcreds: " + inventory.GetCredits());

        GUI.Label(new Rect(15, 110, 100, 25), "Inventory");

        if (GUI.Button(new Rect(150, 110, 100, 20), "Sort Inventory"))
        {
            // Sorting or toggling delete mode first returns any held item to its origin.
            RestorePickedUpItem();
            inventory.SortInventory();
            SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
        }

        if (_delete)
        {
            GUI.backgroundColor = Color.red;

            if (GUI.Button(new Rect(250, 110, 170, 20), "Deleting! Click to return"))
            {
                RestorePickedUpItem();
                _delete = false;
            }

            GUI.backgroundColor = Color.cyan;
        }
        else
        {
            if (GUI.Button(new Rect(250, 110, 170, 20), "Delete Items"))
            {
                RestorePickedUpItem();
                _delete = true;
            }
        }

        GUI.Label(new Rect(15, 347, 170, 25), "Hold shift to grab a tooltip");

        for (int i = 0; i < inventory.MainInventory.Length; i++)
        {
            float Row = Mathf.Floor(i / _inventoryColumns);
            float Col = i - (Row * _inventoryColumns);

            Item item = inventory.MainInventory[i];

            Texture2D icon = null;

            string toolTip = string.Empty;

            if (item != null)
            {
                GUI.backgroundColor = GUIHelper.TintByRarity(item);

                icon = item.getIcon();

                toolTip = item.ToolTip();
            }
            else
            {
                GUI.backgroundColor = Color.clear;

                icon = PrefabContainer.instance.getIcon(0);
            }

            Rect buttonPos = new Rect(_buttonWidth * Col + 15, _buttonHeight * Row + 130, _buttonWidth, _buttonHeight);

            GUI.Button(buttonPos, new GUIContent(icon, toolTip));

            if (buttonPos.Contains(Event.current.mousePosition))
            {
                // In delete mode a left-click takes the item out of the slot and discards it;
                // nothing is credited and no buy-back entry is made.
                if (_delete && Input.GetMouseButtonDown(0) && PickedUpItem == null)
                {
                    PickedUpItem = inventory.PickUpInventoryItem(i);
                    PickedUpItem = null;
                    SoundManager.Play(PrefabContainer.instance.getDeleteSound(), 1f, 0.5f);
                }
                else
                {
                    // Right-click or shift-click sells the item immediately through
                    // TrySellPickedUpItem.
                    if ((Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && Event.current.shift)) && PickedUpItem == null)
                    {
                        PickedUpItem = inventory.PickUpInventoryItem(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Inventory, i);
                        TrySellPickedUpItem(true);
                    }
                    else if (Input.GetMouseButtonDown(0) && PickedUpItem == null)
                    {
                        PickedUpItem = inventory.PickUpInventoryItem(i);
                        ItemLastPosition = new ItemPosition(ItemOrigin.Inventory, i);
                        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }
                }

                if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
                {
                    // Dropping on slot i places the item there. An item from the store or buy-back
                    // arriving this way plays the coin sound; anything that fails is restored.
                    if (inventory.AddItem(PickedUpItem, i, ItemLastPosition))
                    {
                        PickedUpItem = null;

                        if (ItemLastPosition.Origin == ItemOrigin.Store)
                            SoundManager.Play(PrefabContainer.instance.getCoinSound());
                        else
                            SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
                    }
                    else
                    {
                        RestorePickedUpItem();
                        SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                    }
                }

                if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
                    _compareToolTip = GUI.tooltip;
            }
        }

        SetToolTip(id);

        GUI.DragWindow(new Rect(0, 0, 100000, 20));
        GUI.DragWindow();
    }

    void AffixWindow(int id)
    {
        if (skin)
            GUI.skin = skin;

        GUI.backgroundColor = Color.cyan;

        GUI.depth = 6;

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        if (_maximizeAffixWindow)
        {
            if (GUILayout.Button(" - "))
            {
                _maximizeAffixWindow = false;

                // Only the height is shrunk on collapse; GUILayout.Window resizes to fit the
                // content again once the window is expanded.
                _affixWindowRect.height = 20;
            }
        }
        else
        {
            if (GUILayout.Button("Expand"))
                _maximizeAffixWindow = true;
        }

        GUILayout.EndHorizontal();

        // Player handle is stored in PlayerPrefs under the current save's key followed by
        // "SaveName".
        string currentSave = PlayerPrefs.GetString("CurrentSave", string.Empty);

        string handle = PlayerPrefs.GetString(currentSave + "SaveName", string.Empty);

        GUILayout.Label("Handle: " + handle);

        if (_maximizeAffixWindow)
        {
            GUILayout.Label("Level: " + inventory.GetLevel());

            // Slot 0 is the left-click item; its stats drive this panel when present.
            Item item = inventory.Equipment[0];

            if (item != null)
            {
                float dps = item.getDPSFinal();
                
                if (dps > 0)
                {
                    GUILayout.Label("Left Click DPS: " + dps);

                    // A left-click DPS above 9000 unlocks the Impossible achievement each time
                    // this panel draws.
                    if (dps > 9000)
                        AchievementManager.instance.Achieve(AchievementIndex.Impossible);
                }
            }
            else
                GUILayout.Label("Equip an Item to Left Click to see stats here!");

            GUILayout.Label("Max RAM: " + inventory.GetMaxRAM());

            GUILayout.Label("RAM Regenerated Per Second: " + inventory.GetRAMPerSecond());

            GUILayout.Label("Servers remaining: " + BuildingStatistics.instance.GetBuildingsRemaining());
            
            if (GUILayout.Button("View Talents"))
            {
                RestorePickedUpItem();

                GameStateMachine.instance.setstate_leveling();
            }

            GUILayout.Space(12);

            if (item != null)
                GUILayout.Label("Left Click Item Stats:");
            else
                GUILayout.Label("Total Stats from Items & Talents:");

            _affixScroll = GUILayout.BeginScrollView(_affixScroll, GUILayout.Width(250), GUILayout.Height(360));

            System.Array values = System.Enum.GetValues(typeof(Affix));

            // One line per Affix value. The totals cover the left-click item when one is equipped,
            // otherwise all items and talents.
            foreach (Affix affix in values)
            {
                if (item != null)
                    GUILayout.Label(ItemGenerator.GetAffixTooltip(affix, inventory.GetAffixTotal(affix, item)));
                else
                    GUILayout.Label(ItemGenerator.GetAffixTooltip(affix, inventory.GetAffixTotal(affix)));
            }

            GUILayout.EndScrollView();
        }

        GUI.DragWindow(new Rect(0, 0, 100000, 20));
    }

    /// <summary>
    /// Chooses by the held item's origin: inventory or equipment items are sold for credits and
    /// kept for buy-back; store or buy-back items cannot be sold and go back to where they came
    /// from.
    /// </summary>
    public bool TrySellPickedUpItem(bool playSound)
    {
        if (PickedUpItem != null && ItemLastPosition != null)
        {
            switch (ItemLastPosition.Origin)
            {
                case ItemOrigin.Equipment:
                case ItemOrigin.Inventory:
                    SellItem(PickedUpItem);

                    PickedUpItem = null;

                    if (playSound)
                        SoundManager.Play(PrefabContainer.instance.getCoinSound());

                    break;

                case ItemOrigin.Store:
                case ItemOrigin.Buyback:
                    RestorePickedUpItem();

                    if (playSound)
                        SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
                    break;

                default:
                    Debug.Log("Tried to sell item of unknown origin!");
                    break;
            }
        }

        return false;
    }

    public void SellItem(Item item)
    {
        // Selling pays the item's plain value and appends it to the buy-back list, where it can be
        // bought back for the same amount.
        inventory.AddCredits(item.getValue());
        _buybackItems.Add(item);
    }

    void ReturnWindow(int id)
    {
        if (skin)
            GUI.skin = skin;

        GUI.backgroundColor = Color.cyan;

        GUI.depth = 10;

        GUILayout.BeginVertical();

        if (GUILayout.Button("Return"))
            LeaveWindow();

        if (GUILayout.Button("Inventory"))
        {
            RestorePickedUpItem();
            GameStateMachine.instance.setstate_inventory();
        }

        if (GUILayout.Button("Talents"))
        {
            RestorePickedUpItem();
            GameStateMachine.instance.setstate_leveling();
        }

        if (GUILayout.Button("Menu"))
        {
            RestorePickedUpItem();
            GameStateMachine.instance.setstate_escapemenu();
        }

        GUILayout.EndVertical();

        GUI.DragWindow(new Rect(0, 0, 100000, 20));
    }

    void LeaveWindow()
    {
        RestorePickedUpItem();

        // Buy-back list is sorted on leaving, so its order is tidy the next time the shop opens.
        _buybackItems.Sort((item1, item2) => Item.ItemComparison((Item)item1, (Item)item2));

        // Held item is restored before the state changes, so nothing is left in hand after the
        // shop closes.
        GameStateMachine.instance.setstate_running();
    }

    /// <summary>
    /// Returns the held item to its origin and clears the hand. Inventory and equipment items go
    /// back through the inventory, store items go back into the store at their recorded position,
    /// and buy-back items are appended to the end of the list.
    /// </summary>
    void RestorePickedUpItem()
    {
        if (PickedUpItem == null)
            return;

        switch (ItemLastPosition.Origin)
        {
            case ItemOrigin.Equipment:
            case ItemOrigin.Inventory:
                inventory.RestoreItem(PickedUpItem, ItemLastPosition);
                PickedUpItem = null;
                break;

            case ItemOrigin.Store:
                store.AddItem(PickedUpItem, ItemLastPosition);
                PickedUpItem = null;
                break;

            case ItemOrigin.Buyback:
                _buybackItems.Add(PickedUpItem);
                PickedUpItem = null;
                break;

            default:
                // For an unknown origin the item stays held and only a log line is written.
                Debug.Log("error: wrong origin for item");
                break;
        }
    }

    void SetToolTip(object id)
    {
        // The boxed window ID and _focusedWindow are compared by value, so only the window under
        // the mouse sets the tooltip.
        if (object.Equals(id, _focusedWindow))
            _toolTip = GUI.tooltip;
    }

    public void Main()
    {
        // Locates the scene's ShopGUI and stores it in the static handle.
        instance = (ShopGUI)FindObjectOfType(typeof(ShopGUI));

        if (instance == null)
            Debug.Log("Could not locate a ShopGUI object. \n" +
                      "You have to have exactly one ShopGUI in the scene.");
    }
}
