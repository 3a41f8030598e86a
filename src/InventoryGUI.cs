/*
 * Draws the inventory screen and, during play, the equipped-ware bar, moving items between
 * equipment and inventory slots with the mouse. In the Inventory state each OnGUI pass draws four
 * windows: the deck (equipment plus a 9-column inventory grid), the equipped-ware bar, a stats
 * window and a shortcuts window. A left press lifts an item into PickedUpItem and records its
 * origin in ItemLastPosition. A left release over a slot places it, and a refused placement or any
 * exit from the screen returns it through RestorePickedUpItem. Tooltips come only from the window
 * under the mouse, and holding Sprint freezes a comparison tooltip until release.
 */
using System;

using UnityEngine;

[Serializable]
public class InventoryGUI : MonoBehaviour
{
  private Transform Player;
  private InventoryControl inventory;
  private AbilitiesManager AbilitiesManager;

  private GUISkin skin;

  private int _buttonWidth = 64;
  private int _buttonHeight = 64;
  private string _toolTip = string.Empty;
  private string _compareToolTip = string.Empty;

  //------------- Inventory Window ---------------------
  private int INVENTORY_WINDOW_ID = 1;
  /// <summary>
  /// Nine 45-pixel columns starting at x = 15 end at x = 420, inside this 435-pixel width.
  /// </summary>
  private Rect _inventoryWindowRect = new Rect(10, 10, 435, 385);
  private int _inventoryColumns = 9;
  private bool _delete = false;

  //------------- Affix Window ---------------------
  private int AFFIX_WINDOW_ID = 2;
  /// <summary>
  /// Starts at x = 10 + 512 = 522, to the right of the deck window's left edge.
  /// </summary>
  private Rect _affixWindowRect = new Rect(10 + 8 * 64, 10, 250, 100);
  private bool _maximizeAffixWindow = true;
  Vector2 _affixScroll = Vector2.zero;

  //------------- Ability Window ---------------------
  private int ABILITY_WINDOW_ID = 3;
  private Rect _abilityWindowRect = new Rect(260, 1200, 435, 95);

  //------------- Return Window ---------------------
  private int RETURN_WINDOW_ID = 10;
  private Rect _returnWindowRect = new Rect(10, 1200, 10, 10);

  /// <summary>
  /// Item held by the mouse, or null when nothing is held; RestorePickedUpItem uses
  /// ItemLastPosition to put it back.
  /// </summary>
  private Item PickedUpItem = null;
  private ItemPosition ItemLastPosition;
  /// <summary>
  /// ID of the window under the mouse in the current pass, or -1 for none; SetToolTip compares
  /// window ids against it.
  /// </summary>
  private int _focusedWindow = -1;

  // Message flags, to show only once per game run
  bool _haveDisplayedPayloadHint = false;
  bool _haveDisplayedIcebreakerHint = false;
  bool _haveDisplayedMinionHint = false;
  bool _haveDisplayedAbilityHint = false;

  public virtual void Start()
  {
    SetupLinks();
  }
  public virtual void SetupLinks()
  {
    // With no state machine the links stay null, and OnGUI calls this again on each pass while
    // Player is null.
    if (!GameStateMachine.instance)
      return;
    Player = GameStateMachine.instance.GetPlayer();
    inventory = GameStateMachine.instance.GetInventory();
  }
  public virtual void Update()
  {
    // Releasing Sprint clears the frozen comparison tooltip so the next Sprint hold can capture a
    // new one.
    if (Input.GetButtonUp("Sprint"))
      _compareToolTip = string.Empty;
  }
  


  public virtual void OnGUI()
  {
    if (!GameStateMachine.instance)
      return;

    // Until Player is found, a pass only retries the lookup and draws nothing.
    if (!Player)
      SetupLinks();
    else
    {
      GameState state = GameStateMachine.instance.getstate();

      if (state == GameState.Inventory)
      {
        if (!skin)
          skin = PrefabContainer.instance.getSolidSkin();
        if (skin)
          GUI.skin = skin;

        // Each exit first returns a held item and turns delete mode off; Talents is checked with
        // GetButton, so holding it also switches to leveling.
        if (Input.GetButtonDown("Menu") ||
             Input.GetButtonDown("Inventory") ||
             Input.GetButtonDown("Jump"))
          LeaveScreen();
        else if (Input.GetButton("Talents"))
        {
          RestorePickedUpItem();
          _delete = false;
          GameStateMachine.instance.setstate_leveling();
        }

        // While an item is held, it is drawn in place of the tooltips.
        if (PickedUpItem != null)
          GUIHelper.DisplayPickedUpItem(PickedUpItem);
        else
          GUIHelper.DisplayToolTips(_toolTip, _compareToolTip);

        GUI.backgroundColor = Color.cyan;
        // Must run before the windows are drawn, because each window's SetToolTip checks its id
        // against the result.
        SetFocusedWindow();

        GUI.BeginGroup(_inventoryWindowRect);
        _inventoryWindowRect = GUIHelper.ClampToScreen(GUI.Window(INVENTORY_WINDOW_ID, _inventoryWindowRect, InventoryWindow, "Deck (Equipped Ware)"));
        GUI.EndGroup();

        GUI.BeginGroup(_abilityWindowRect);
        _abilityWindowRect = GUIHelper.ClampToScreen(GUI.Window(ABILITY_WINDOW_ID, _abilityWindowRect, AbilityWindow, "Equipped Ware"));
        GUI.EndGroup();

        // Layout windows size themselves to their content, unlike the fixed GUI.Window calls
        // above.
        _affixWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(AFFIX_WINDOW_ID, _affixWindowRect, AffixWindow, "Total Stats"));
       
        _returnWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(RETURN_WINDOW_ID, _returnWindowRect, ReturnWindow, "Shortcuts"));

      }
      else if (state == GameState.Running || state == GameState.Chat)
        if (PlayerPrefsX.GetBool("Display GUI", true))
        {
          // Reached in the Running or Chat state with the Display GUI preference on (default
          // true); only the equipped-ware bar is drawn.
          if (!skin)
            skin = PrefabContainer.instance.getSolidSkin();
          if (skin)
            GUI.skin = skin;
          GUI.BeginGroup(_abilityWindowRect);
          _abilityWindowRect = GUIHelper.ClampToScreen(GUI.Window(ABILITY_WINDOW_ID, _abilityWindowRect, AbilityWindow, "Equipped Ware"));
          GUI.EndGroup();
        }
    }
  }

  public virtual void SetFocusedWindow()
  {
    // When both rects contain the mouse, the inventory window wins.
    _focusedWindow = -1;
    if (_inventoryWindowRect.Contains(Event.current.mousePosition))
      _focusedWindow = INVENTORY_WINDOW_ID;
    else if (_abilityWindowRect.Contains(Event.current.mousePosition))
      _focusedWindow = ABILITY_WINDOW_ID;
  }
  private void DisplayDeckItems()
  {
    // Key labels for the equipment slots, rebuilt on each call so a cooldown number written into a
    // slot does not stay. Equipment must have at most nine entries, since i indexes this array.
    string[] inputString = new string[9] { "L-Click", "R-Click", "1", "2", "3", "4", "5", "Shift", "Space" };

    GUI.backgroundColor = Color.cyan;

    for (int i = 0; i < inventory.Equipment.Length; i++)
    {
      Item item = inventory.Equipment[i];
      Texture2D icon = null;
      string tooltip = string.Empty;
      if (item != null)
      {
        GUI.backgroundColor = GUIHelper.TintByRarity(item);
        icon = item.getIcon();
        tooltip = item.ToolTip();
      }
      else
      {
        GUI.backgroundColor = Color.clear;
        // Empty slots show icon 0 on a clear background.
        icon = PrefabContainer.instance.getIcon(0);
      }
      // Slot i sits at x = 45*i + 15, e.g. slot 2 at x = 105.
      Rect buttonRect = new Rect(45 * i + 15, 20, 45, 45);
      GUI.Button(buttonRect, new GUIContent(icon, tooltip) );

      if (buttonRect.Contains(Event.current.mousePosition))
      {
        // A left press over a slot lifts its item and records the equipment slot as its origin.
        if (Input.GetMouseButtonDown(0) && PickedUpItem == null)
        {
          PickedUpItem = inventory.PickUpEquippedItem(i);
          ItemLastPosition = new ItemPosition(ItemOrigin.Equipment, i);
          SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
        }
        // A left release tries to equip the held item into slot i, passing its origin; on refusal
        // it goes back there with an error sound.
        if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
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
        // A right click sends the equipped item straight to the inventory, and if AddItem refuses,
        // it is restored to this slot.
        if (Input.GetMouseButtonDown(1) && PickedUpItem == null)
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
        // Holding Sprint copies the hovered tooltip once; it stays until Sprint is released in
        // Update.
        if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
          _compareToolTip = GUI.tooltip;
      }


      float cooldownRatio = 0;
      float cooldownRemaining;
      if (item != null)
      {
        // cooldownRatio is one minus the item's ratio and sets the overlay's share of the button,
        // drawn up from the bottom. A ratio of 0.25 on a 45-pixel button gives an overlay 11.25
        // pixels tall starting 33.75 pixels down. It is drawn only when cooldownRatio > 0 and the
        // item's cooldown exceeds 0.1.
        cooldownRatio = 1 - item.getCooldownRatio();
        cooldownRemaining = item.getCooldownRemaining();
        if (cooldownRatio > 0 && item.getCooldown() > 0.1f)
        {
          // Rounds to one decimal place: 2.46 becomes 24.6, rounds to 25, then 2.5.
          cooldownRemaining = Mathf.Round(cooldownRemaining * 10) / 10;
          inputString[i] = cooldownRemaining.ToString();
          GUI.DrawTextureWithTexCoords(new Rect(buttonRect.xMin, buttonRect.yMin + (buttonRect.height * (1 - cooldownRatio)),
            buttonRect.width, buttonRect.height * cooldownRatio),
            PrefabContainer.instance.getCooldownOverlayTexture(),
            new Rect(buttonRect.xMin, buttonRect.yMin, 1, 1));
        }
      }

      // The shared label style is changed, so its alignment is saved and restored after this
      // label.
      TextAnchor oldAlign = GUI.skin.label.alignment;
      GUI.skin.label.alignment = TextAnchor.MiddleCenter;
      GUI.Label(new Rect(15 + 45 * i, 63, 45, 30), inputString[i]);
      GUI.skin.label.alignment = oldAlign;
    }
  }

  private void InventoryWindow(int id)
  {
    if (skin)
      GUI.skin = skin;
    GUI.backgroundColor = Color.cyan;
    GUI.depth = 5;

    DisplayDeckItems();

    GUI.backgroundColor = Color.cyan;
    GUI.Label(new Rect(15, 85, 200, 25), "Bitcreds: " + inventory.GetCredits());
    GUI.Label(new Rect(15, 110, 100, 25), "Inventory");
    if (GUI.Button(new Rect(320, 110, 100, 20), "Sort Inventory"))
    {
      RestorePickedUpItem();
      inventory.SortInventory();
      SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
    }
    // In delete mode a left press on an inventory slot discards its item instead of lifting it;
    // the red button ends the mode.
    if (_delete)
    {
      GUI.backgroundColor = Color.red;
      if (GUI.Button(new Rect(250, 360, 170, 20), "Deleting! Click to return"))
      {
        RestorePickedUpItem();
        _delete = false;
        SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
      }
      GUI.backgroundColor = Color.cyan;
    }
    else if (GUI.Button(new Rect(250, 360, 170, 20), "Delete Items"))
    {
      RestorePickedUpItem();
      _delete = true;
      SoundManager.Play(PrefabContainer.instance.getDeleteSound(), 1, 0.5f);
    }

    GUI.Label(new Rect(15, 355, 170, 25), "Hold shift to grab a tooltip");

    for (int i = 0; i < inventory.MainInventory.Length; i++)
    {
      // Row and column come from the index with nine columns: i = 20 gives y = 2 and x = 2, a
      // button at (105, 220).
      float y = Mathf.Floor(i / _inventoryColumns);
      float x = i - (y * _inventoryColumns);

      Item item = inventory.MainInventory[i];
      Texture2D icon = null;
      string tooltip = string.Empty;
      if (item != null)
      {
        GUI.backgroundColor = GUIHelper.TintByRarity(item);
        icon = item.getIcon();
        tooltip = item.ToolTip();
      }
      else
      {
        GUI.backgroundColor = Color.clear;
        icon = PrefabContainer.instance.getIcon(0);
      }
      Rect buttonRect = new Rect(45 * x + 15, 45 * y + 130, 45, 45);
      GUI.Button(buttonRect, new GUIContent(icon, tooltip) );

      if (buttonRect.Contains(Event.current.mousePosition))
      {
        if (_delete && Input.GetMouseButtonDown(0) && PickedUpItem == null)
        {
          PickedUpItem = inventory.PickUpInventoryItem(i);
          // The item removed from the slot is dropped at once, so it is gone rather than held.
          PickedUpItem = null;
          SoundManager.Play(PrefabContainer.instance.getDeleteSound(), 1, 0.5f);
        }
        else if (Input.GetMouseButtonDown(0) && PickedUpItem == null)
        {
          PickedUpItem = inventory.PickUpInventoryItem(i);
          ItemLastPosition = new ItemPosition(ItemOrigin.Inventory, i);
          SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
        }
        // A left release places the held item in slot i with its origin, and a refusal returns it
        // there with an error sound.
        if (Input.GetMouseButtonUp(0) && PickedUpItem != null)
          if (inventory.AddItem(PickedUpItem, i, ItemLastPosition))
          {
            PickedUpItem = null;
            SoundManager.Play(PrefabContainer.instance.getInventoryMoveSound());
          }
          else
          {
            SoundManager.Play(PrefabContainer.instance.getGUIErrorSound());
            RestorePickedUpItem();
          }
        if (Input.GetButton("Sprint") && _compareToolTip == string.Empty)
          _compareToolTip = GUI.tooltip;
      }
    }

    // Called after all slot buttons, so GUI.tooltip holds this window's hovered tooltip.
    SetToolTip(id);

    GUI.DragWindow(new Rect(0, 0, 100000, 20));
    // Without a rect the whole window becomes a drag area.
    GUI.DragWindow();
  }

  private void AbilityWindow(int id)
  {
    if (skin)
      GUI.skin = skin;
    GUI.backgroundColor = Color.cyan;
    GUI.depth = 6;

    // Draws the same equipment slots as the deck window, so items can be dragged and dropped
    // through either window.
    DisplayDeckItems();
    SetToolTip(id);

    GUI.DragWindow(new Rect(0, 0, 100000, 20));
  }

  private void AffixWindow(int id)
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
        // Setting height to 20 lets the layout window shrink to the shorter collapsed content.
        _affixWindowRect.height = 20;
      }
    }
    else if (GUILayout.Button("Expand"))
      _maximizeAffixWindow = true;
    GUILayout.EndHorizontal();

    GUILayout.Label("Handle: " + inventory.GetName());

    if (_maximizeAffixWindow)
    {
      GUILayout.Label("Level: " + inventory.GetLevel());

      // Slot 0 is the left-click slot; its item drives the DPS line and the affix list below.
      Item equippedItem = inventory.Equipment[0];
      float dps;
      if (equippedItem != null)
      {
        dps = equippedItem.getDPSFinal();
        if (dps > 0)
        {    
          GUILayout.Label("Left Click DPS: " + dps);
          // Checked on each pass the line is shown; a left-click DPS above 9000 grants the
          // Impossible achievement.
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
        _delete = false;
        GameStateMachine.instance.setstate_leveling();
      }

      GUILayout.Space(12);

      if (equippedItem != null)
        GUILayout.Label("Left Click Item Stats:");
      else
        GUILayout.Label("Total Stats from Items & Talents:");

      _affixScroll = GUILayout.BeginScrollView(_affixScroll, GUILayout.Width(250), GUILayout.Height(360));
      // One line per Affix value, totalled for the left-click item when one is equipped, otherwise
      // over all items and talents.
      Array affixes = Enum.GetValues(typeof(Affix));

      foreach (Affix a in affixes)
      {

        if (equippedItem != null)
          GUILayout.Label(ItemGenerator.GetAffixTooltip(a, inventory.GetAffixTotal(a, equippedItem)));
        else
          GUILayout.Label(ItemGenerator.GetAffixTooltip(a, inventory.GetAffixTotal(a)));
      }
      GUILayout.EndScrollView();
    }
    GUI.DragWindow(new Rect(0, 0, 100000, 20));
  }

  private void ReturnWindow(int id)
  {
    if (skin)
      GUI.skin = skin;
    GUI.backgroundColor = Color.cyan;
    GUI.depth = 10;

    GUILayout.BeginVertical();

    if (GUILayout.Button("Return"))
      LeaveScreen();

    if (GUILayout.Button("Talents"))
    {
      RestorePickedUpItem();
      _delete = false;
      GameStateMachine.instance.setstate_leveling();
    }
    if (GUILayout.Button("Menu"))
    {
      RestorePickedUpItem();
      _delete = false;
      GameStateMachine.instance.setstate_escapemenu();
    }
    GUILayout.EndVertical();
    GUI.DragWindow(new Rect(0, 0, 100000, 20));
  }

  private void LeaveScreen()
  {
    RestorePickedUpItem();
    _delete = false;
    GameStateMachine.instance.setstate_running();
  }



  /// <summary>
  /// Returns the held item to its recorded origin and clears the hold, doing nothing when nothing
  /// is held. Called before leaving the screen, sorting and toggling delete mode.
  /// </summary>
  private void RestorePickedUpItem()
  {
    if (PickedUpItem != null)
    {
      inventory.RestoreItem(PickedUpItem, ItemLastPosition);
      PickedUpItem = null;
    }
  }

  private void SetToolTip(int id)
  {
    // Only the window under the mouse updates _toolTip, so another window's empty tooltip cannot
    // overwrite it.
    if (id == _focusedWindow)
    {
      _toolTip = GUI.tooltip;

      // Show first-time ability equip hint
      if (!_haveDisplayedAbilityHint && _focusedWindow == ABILITY_WINDOW_ID)
      {
        _haveDisplayedAbilityHint = true;
        HintGUI.instance.NewHint("Protip:\nSoftware is how you interact with cyberspace.  Drag a piece of software you find into your deck slots to equip it.");
      }
    }
  }

  public virtual void Main()
  { }
}
