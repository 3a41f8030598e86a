/*
 * Draws the player's active buffs as a row of buttons in the lower right of the screen on each
 * OnGUI pass, reading the Buff components under the player's Buffs child. Clicking a button calls
 * Cancel on that buff, and each button shows the time left and the buff's tooltip.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BuffGUI : MonoBehaviour {
    private GUISkin skin;
    private int spacer;
    int box_width;
    int box_height;
    Color boxColor;
    Color startColor;
    Color endColor;
    float colorDuration;
    float colorTime;
    bool colorUp;
    private string _toolTip;
    private Transform _buffTransform;

    #region INSTANCE
    [System.NonSerialized]
    public static BuffGUI instance;
    #endregion

    public BuffGUI() {
        spacer = 5;
        box_width = 64;
        box_height = 64;
        boxColor = Color.white;
        startColor = Color.white;
        endColor = Color.red;
        colorDuration = 1;
        _toolTip = string.Empty;
    }

    public virtual void Awake() {
        // Finds any BuffGUI in the scene rather than assigning this; SetupLinks may find nothing
        // here if the game state machine or player is not ready yet.
        instance = (BuffGUI) FindObjectOfType(typeof(BuffGUI));
        if (instance == null)
            Debug.Log("Could not locate a BuffGUI object. \n" +
            "You must have exactly one BuffGUI in the scene.");
        SetupLinks();
    }

    public virtual void OnApplicationQuit() {
        instance = null;
    }

    public virtual void SetupLinks() {
        if (!GameStateMachine.instance) return;
        var player = GameStateMachine.instance.GetPlayer();
        if (player) _buffTransform = player.FindChild(@"Buffs").transform;
    }

    public virtual void OnGUI() {
        // Until the Buffs transform is found, each frame retries the lookup and draws nothing.
        if (!this._buffTransform) {
            SetupLinks();
            return;
        }
        if (!PlayerPrefsX.GetBool(@"Display GUI", true)) return;
        if (!skin) skin = PrefabContainer.instance.getSolidSkin();
        if (skin) GUI.skin = skin;
        GUI.backgroundColor = boxColor;
        DisplayBuffs();
    }

    public virtual void DisplayBuffs() {
        if (skin) GUI.skin = skin;
        GUI.backgroundColor = Color.cyan;
        GUI.depth = 6;
        var buffs = _buffTransform.GetComponentsInChildren(typeof(Buff)); //Get all the Buffs attached to the player.
        // At most 10 buffs are drawn.
        for(int i=0; i<Mathf.Min(10, buffs.Length); i++) {
            var buff = (Buff)buffs[i];
            GUI.backgroundColor = Color.cyan;
            if (buff.isDebuff()) GUI.backgroundColor = Color.red;
            // Boxes run right to left, shifted 90 pixels from the right edge; on a 1920-wide
            // screen box 0 starts at x 1761 and box 1 at 1692.
            var buffStart = new Rect(Screen.width - box_width * (i + 1) - spacer * (i + 1) - 90, Screen.height - box_height - spacer, box_width, box_height);
            if (GUI.Button(buffStart, new GUIContent(buff.getIcon(), buff.getTooltip()))) buff.Cancel();
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            // Example: 2.345 becomes 23.45, rounds to 23, then 2.3.
            var remaining = Mathf.Round(buff.getTimeRemaining() * 10) / 10; //Fancy rounding trick to round to 1 decimal place
            if (remaining > 0) GUI.Label(new Rect(buffStart.x, buffStart.y + box_height - 12 - spacer, buffStart.width, 20), new GUIContent(remaining.ToString(), buff.getTooltip()));
            // Alignment is restored after each label because GUI.skin is shared by all later GUI
            // drawing.
            GUI.skin.label.alignment = TextAnchor.UpperCenter;
            if (!String.IsNullOrEmpty(GUI.tooltip)) GUI.Label(buffStart, GUI.tooltip); //If tooltip is visible, display it.
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
        }
    }
}
