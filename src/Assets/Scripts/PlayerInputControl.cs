/*
 * Turns keyboard and mouse input into game actions for the locally owned player each frame. Update
 * first handles keys that work in any state (GUI toggle, screenshot, FPS, offline level-up and
 * flight), then the chat and player-list state switches, and stops unless the game is running.
 * After that it forwards each held button to InventoryControl.TryItemAbility for its equipment
 * slot, and each release to TryButtonUp. When the item has a deactivate timer, it schedules
 * TryDeactivateItem through DeactivateAfterTime. OnGUI caches the current Event so Update can read
 * Shift. The first frame of a left click also raycasts for terminals, tiles and stores.
 */
using System;
using System.Collections;
using Boo.Lang;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;
using WaitForSeconds = UnityEngine.WaitForSeconds;
using MonoBehaviour = Photon.MonoBehaviour;

[Serializable]
public class PlayerInputControl : MonoBehaviour
{
    private Transform Player;
    private InventoryControl inventory;
    private AbilitiesManager abilities;
    private bool _demo;
    /// <summary>
    /// Last GUI event seen by OnGUI; Update reads its Shift state.
    /// </summary>
    private Event _event;

    public virtual void Awake()
    {
        Player = transform;
        inventory = transform.GetComponent("InventoryControl") as InventoryControl;
        abilities = (AbilitiesManager) transform.GetComponent("AbilitiesManager");
        // Each spawn resets the GUI to visible and the FPS display to hidden.
        PlayerPrefsX.SetBool("Display GUI", true);
        PlayerPrefsX.SetBool("Display FPS", false);
        _demo = PlayerPrefsX.GetBool("Demo");
    }

    public virtual void Update()
    {
        // Input is read only on the owning client, or for a player with no PhotonView.
        if (photonView && !photonView.isMine) return;
        // Read once, so a state set later in this frame is seen by checks using gameState only on
        // the next frame.
        var gameState = GameStateMachine.instance.getstate();
        if (Input.GetKeyDown(KeyCode.F1))
        {
            var val = PlayerPrefsX.GetBool("Display GUI", true);
            val = !val;
            PlayerPrefsX.SetBool("Display GUI", val);
        }
        if (Input.GetKeyDown(KeyCode.F2))
            if (Application.platform == RuntimePlatform.WindowsPlayer)
            {
                var supersize = 1;
                // Shift+F2 captures at four times the screen resolution.
                if (_event.shift)
                    supersize = 4;
                // The index starts at -1, so the first capture is numbered 0. It is kept in
                // PlayerPrefs, so numbering continues between sessions.
                var screenshot_index = PlayerPrefs.GetInt("Screenshot Index", -1);
                screenshot_index++;
                PlayerPrefs.SetInt("Screenshot Index", screenshot_index);
                var name = "Black_Ice_Screenshot_" + screenshot_index + ".png";
                Application.CaptureScreenshot(name, supersize);
                FloatingTextManager.instance.SpawnNotificationText(name + " Captured!");
            }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            var fpsActive = PlayerPrefsX.GetBool("Display FPS");
            fpsActive = !fpsActive;
            PlayerPrefsX.SetBool("Display FPS", fpsActive);
        }
        // The level-up and flight keys need Shift, offline mode and the Demo flag off.
        if (Input.GetKeyDown(KeyCode.F4) && _event.shift && PhotonNetwork.offlineMode && !_demo) inventory.LevelUpOnce();
        if (Input.GetKeyDown(KeyCode.F5) && _event.shift && PhotonNetwork.offlineMode && !_demo)
        {
            var flight = !PlayerPrefsX.GetBool("Flight Mode");
            PlayerPrefsX.SetBool("Flight Mode", flight);
            FloatingTextManager.instance.SpawnNotificationText("Flight Mode: " + flight);
        }
        if (Input.GetButtonUp("Chat") && GameStateMachine.instance.getstate() == GameState.Running)
            GameStateMachine.instance.setstate_chat();
        // Player List works by holding the button: pressing it opens the list (online only), and
        // releasing it returns to running.
        if (!PhotonNetwork.offlineMode && Input.GetButtonDown("Player List") && gameState != GameState.PlayerList)
            GameStateMachine.instance.setstate_playerlist();
        if (Input.GetButtonUp("Player List") && gameState == GameState.PlayerList)
            GameStateMachine.instance.setstate_running();
        // Everything below runs only in the Running state.
        if (gameState != GameState.Running) return;
        if (Input.GetButtonDown("Menu"))
        {
            GameStateMachine.instance.setstate_escapemenu();
        } else if (Input.GetKeyUp(KeyCode.KeypadPlus))
        {
            if (PhotonNetwork.offlineMode)
            {
                Time.timeScale += 0.25f;
                // The physics step scales with time scale, so there are still 50 steps per real
                // second: at timeScale 1.5 the step is 0.03.
                Time.fixedDeltaTime = 0.02f*Time.timeScale;
                Debug.Log("Setting time faster to " + Time.timeScale);
            }
        } else if (Input.GetKeyUp(KeyCode.KeypadMinus))
        {
            if (PhotonNetwork.offlineMode)
            {
                // Clamped at 0; starting from 1.0, four presses reach a full pause.
                Time.timeScale = Mathf.Max(0, Time.timeScale - 0.25f);
                Time.fixedDeltaTime = 0.02f*Time.timeScale;
                Debug.Log("Setting time slower to " + Time.timeScale);
            }
        } else if (Input.GetButtonDown("Inventory"))
        {
            GameStateMachine.instance.setstate_inventory();
        }
        // GetButton is true on every frame the button is held, so these state setters run each of
        // those frames.
        if (Input.GetButton("Talents"))
            GameStateMachine.instance.setstate_leveling();
        if (Input.GetButton("Achievements"))
            GameStateMachine.instance.setstate_achievements();
        // On the first frame of a left click, the cursor is locked and an interaction is tried
        // before the held-button ability fires below.
        if (Input.GetButtonDown("Fire1"))
        {
            Screen.lockCursor = true;
            click();
        }

        // Held buttons call TryItemAbility every frame; the same press and release pattern repeats
        // for each slot below.
        if (Input.GetButton("Fire1"))
        {
            inventory.TryItemAbility(EquipmentSlot.LeftClick);
        }
        if (Input.GetButtonUp("Fire1"))
        {
            inventory.TryButtonUp(EquipmentSlot.LeftClick);
            // Any nonzero timer schedules deactivation: a positive one waits that many seconds, a
            // negative one waits a single frame.
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.LeftClick) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.LeftClick));
        }
        if (Input.GetButton("Fire2"))
        {
            inventory.TryItemAbility(EquipmentSlot.RightClick);
        }
        if (Input.GetButtonUp("Fire2"))
        {
            inventory.TryButtonUp(EquipmentSlot.RightClick);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.RightClick) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.RightClick));
        }
        if (Input.GetButton("Ability 1"))
        {
            inventory.TryItemAbility(EquipmentSlot.Button1);
        }
        if (Input.GetButtonUp("Ability 1"))
        {
            inventory.TryButtonUp(EquipmentSlot.Button1);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Button1) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Button1));
        }
        if (Input.GetButton("Ability 2"))
        {
            inventory.TryItemAbility(EquipmentSlot.Button2);
        }
        if (Input.GetButtonUp("Ability 2"))
        {
            inventory.TryButtonUp(EquipmentSlot.Button2);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Button2) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Button2));
        }
        if (Input.GetButton("Ability 3"))
        {
            inventory.TryItemAbility(EquipmentSlot.Button3);
        }
        if (Input.GetButtonUp("Ability 3"))
        {
            inventory.TryButtonUp(EquipmentSlot.Button3);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Button3) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Button3));
        }
        if (Input.GetButton("Ability 4"))
        {
            inventory.TryItemAbility(EquipmentSlot.Button4);
        }
        if (Input.GetButtonUp("Ability 4"))
        {
            inventory.TryButtonUp(EquipmentSlot.Button4);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Button4) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Button4));
        }
        if (Input.GetButton("Ability 5"))
        {
            inventory.TryItemAbility(EquipmentSlot.Button5);
        }
        if (Input.GetButtonUp("Ability 5"))
        {
            inventory.TryButtonUp(EquipmentSlot.Button5);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Button5) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Button5));
        }
        if (Input.GetButton("Sprint"))
        {
            inventory.TryItemAbility(EquipmentSlot.Shift);
        }
        if (Input.GetButtonUp("Sprint"))
        {
            inventory.TryButtonUp(EquipmentSlot.Shift);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Shift) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Shift));
        }
        if (Input.GetButton("Jump"))
        {
            inventory.TryItemAbility(EquipmentSlot.Space);
        }
        if (Input.GetButtonUp("Jump"))
        {
            inventory.TryButtonUp(EquipmentSlot.Space);
            if (inventory.GetItemDeactivateTimer(EquipmentSlot.Space) != 0)
                StartCoroutine(DeactivateAfterTime(EquipmentSlot.Space));
        }
        // Offline flight moves the player 10 units per second, up while Jump is held, otherwise
        // down while Left Control is held. Jump still triggers the Space slot above.
        if (PlayerPrefsX.GetBool("Flight Mode") && PhotonNetwork.offlineMode)
        {
            if (Input.GetButton("Jump"))
            {
                var upPosition = Player.position;
                upPosition.y += 10*Time.deltaTime;
                Player.position = upPosition;
            } else if (Input.GetKey(KeyCode.LeftControl))
            {
                var downPosition = Player.position;
                downPosition.y -= 10*Time.deltaTime;
                Player.position = downPosition;
            }
        }
    }

    public virtual void OnGUI()
    {
        _event = Event.current;
    }

    private IEnumerator DeactivateAfterTime(EquipmentSlot slot)
    {
        var DeactivateTime = inventory.GetItemDeactivateTimer(slot);
        // A timer of 0.5 waits half a second before TryDeactivateItem.
        if (DeactivateTime > 0) yield return new WaitForSeconds(DeactivateTime);
        else yield return null;
        inventory.TryDeactivateItem(slot);
    }

    private bool click()
    {
        // Aims through the screen centre, but the ray starts at the Head child, so reach is
        // measured from the head.
        Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        ray.origin = Player.Find("Head").position;
        var hit = new RaycastHit();
        // Leaves out the Sensors and EnemySensors layers so objects on them do not block the ray.
        var sensorMask = (LayerMask) (~((1 << LayerMask.NameToLayer("Sensors")) |
                                        (1 << LayerMask.NameToLayer("EnemySensors"))));

        if (inventory.IsHacking())
        {
            return false;
        }
        // Reach is 5 units. The first matching check wins: terminals, then tiles, then stores.
        if (Physics.Raycast(ray, out hit, 5, sensorMask))
        {
            if (hit.transform.GetComponent(typeof (InfoTerminalManager)))
            {
                hit.transform.SendMessageUpwards("OpenInfo", SendMessageOptions.DontRequireReceiver);
                return true;
            }
            if (hit.transform.CompareTag("Tile"))
            {
                // Without DontRequireReceiver, Unity logs an error if the tile has no TrySwap
                // handler.
                hit.transform.SendMessage("TrySwap");
                return true;
            }
            if (hit.transform.GetComponentsInChildren(typeof (StoreBuilding)) != null)
            {
                hit.transform.SendMessageUpwards("OpenStore", SendMessageOptions.DontRequireReceiver);
                return true;
            }
        }
        return false;
    }
}
