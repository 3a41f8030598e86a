/*
 * Shows the room's player list window while the game state is PlayerList, and publishes this
 * client's ping. Update runs once a second: it stores the Photon ping as the local player's Ping
 * custom property, which PlayerList reads back for every player, and it grants an achievement when
 * the room has four or more players. OnGUI draws the window through PlayerListWindow and closes it
 * on Menu, Jump or release of Player List. Clicking another player's name teleports the local
 * player to them.
 */
using System;
using ExitGames.Client.Photon;
using UnityEngine;
using Boo.Lang;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Object = UnityEngine.Object;
using MonoBehaviour = UnityEngine.MonoBehaviour;
using Transform = UnityEngine.Transform;

[Serializable]
public class PlayerListGUI : MonoBehaviour
{
    /// <summary>
    /// Window id passed to GUILayout.Window; it must differ from the ids of other windows drawn in
    /// the same frame.
    /// </summary>
    private int playerList_WINDOW_ID;
    private Rect playerListWindowRect;

    public PlayerListGUI()
    {
        playerList_WINDOW_ID = 2;
        // Centres a 400-wide window. On a 1920x1080 screen the top-left corner is (760, 340).
        // GUILayout.Window grows the height of 100 to fit its content.
        playerListWindowRect = new Rect(Screen.width*0.5f - 200, Screen.height*0.5f - 200, 400, 100);
    }

    private GUISkin skin;

    private float _lastPingTime;

    public virtual void Update()
    {
        // _lastPingTime starts at 0, so the first update fires once Time.time passes 1, then once
        // a second.
        if (Time.time - _lastPingTime > 1)
        {
            var hashPing = new Hashtable();
            hashPing["Ping"] = PhotonNetwork.GetPing();
            if (!PhotonNetwork.offlineMode) PhotonNetwork.player.SetCustomProperties(hashPing);
            _lastPingTime = Time.time;
            // Outside a room, room is null, so it is checked before playerCount is read.
            if (!object.ReferenceEquals(PhotonNetwork.room, null) && PhotonNetwork.room.playerCount >= 4)
            {
                AchievementManager.instance.Achieve(AchievementIndex.LANParty);
            }
        }
    }

    public virtual void OnGUI()
    {
        if (CanDisplay())
        {
            if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump"))
                if (GameStateMachine.instance) GameStateMachine.instance.setstate_running();
            // The skin is fetched once PrefabContainer exists, then cached.
            if (!skin && PrefabContainer.instance)
                skin = PrefabContainer.instance.getSolidSkin();
            if (skin)
                GUI.skin = skin;
            GUI.backgroundColor = Color.cyan;

            // The returned rect is stored back, after GUIHelper.ClampToScreen, so the dragged
            // position carries over to the next frame.
            playerListWindowRect = GUIHelper.ClampToScreen(GUILayout.Window(
                playerList_WINDOW_ID,
                playerListWindowRect,
                PlayerListWindow, "Online Hackers"));
            if (Input.GetButtonUp("Player List"))
                GameStateMachine.instance.setstate_running();
        }
    }

    public virtual bool CanDisplay()
    {
        bool flag = false;
        if (GameStateMachine.instance)
            flag = GameStateMachine.instance.getstate() == GameState.PlayerList;
        return flag;
    }

    public virtual void PlayerListWindow(int id)
    {
        GUI.backgroundColor = Color.cyan;
        GUI.depth = 6;
        PlayerList();
        // Only the top 20 pixels act as the drag handle; the large width simply covers the whole
        // title strip.
        GUI.DragWindow(new Rect(0, 0, 100000, 20));
    }


    public virtual void PlayerList()
    {
        var players = PhotonNetwork.playerList;
        GUILayout.Label("Local Grid: " + PhotonNetwork.room.name);
        if (PhotonNetwork.room.customProperties.ContainsKey("Password"))
        {
            var roompass = PhotonNetwork.room.customProperties["Password"];
            // A Password property that holds an empty string is not shown.
            if (!object.Equals(roompass, string.Empty)) GUILayout.Label("Password: " + roompass);
        }
        GUILayout.BeginHorizontal();
        GUILayout.Label("Players: " + PhotonNetwork.room.playerCount + "/" + PhotonNetwork.room.maxPlayers);
        GUILayout.FlexibleSpace();
        if (PhotonNetwork.room.customProperties.ContainsKey("HackDifficultyIncrease"))
        {
            var hack_increase = PhotonNetwork.room.customProperties["HackDifficultyIncrease"];
            // The difficulty line appears only when the stored increase is not 0.
            if (!object.Equals(hack_increase, 0)) GUILayout.Label("Difficulty: +" + hack_increase);
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();
        GUILayout.Label("Handle");
        GUILayout.FlexibleSpace();
        GUILayout.Label("Ping");
        GUILayout.EndHorizontal();
        foreach (var player in players)
        {
            GUILayout.BeginHorizontal();
            var str = string.Empty;
            // Rich-text tags colour the local player's name cyan.
            if (player.isLocal) str += "<color=cyan>";
            if (player.isMasterClient) str += "[Host] ";
            str += player.name;
            if (player.isLocal) str += "</color>";
            if (GUILayout.Button(str))
            {
                // Clicking your own name does nothing, and teleporting is refused while the local
                // player is hacking.
                if (!player.isLocal && !GameStateMachine.instance.GetInventory().IsHacking())
                {
                    var otherPlayer = PlayerListManager.instance.GetOtherPlayer(player.name);
                    if (otherPlayer)
                    {
                        var thisPlayer = GameStateMachine.instance.GetPlayer();
                        // The transform is moved first, then the same position is passed to
                        // NetworkSyncPosition.Teleport.
                        thisPlayer.position = otherPlayer.position;
                        ((NetworkSyncPosition) thisPlayer.GetComponent(typeof (NetworkSyncPosition))).Teleport(
                            thisPlayer.position);
                    }
                }
            }
            GUILayout.FlexibleSpace();
            // A player who has not yet published a ping shows 0.
            if (player.customProperties.ContainsKey("Ping"))
                GUILayout.Label(player.customProperties["Ping"].ToString());
            else GUILayout.Label("0");
            GUILayout.EndHorizontal();
        }
    }
}
