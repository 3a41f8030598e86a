/*
 * Shows a centred win dialog while the game state is GameWon. The dialog lets the player resume,
 * or save, leave the Photon session and return to the main menu. Nothing is drawn until
 * GameStateMachine.instance exists.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class EndGameGUI : MonoBehaviour
{
	public float UI_Scale;
    private int box_width;
    private int box_height;
    private int button_width;
    private int button_height;
    private int spacer;
    
    public EndGameGUI()
    {
        // Sizes are computed once here from UI_Scale, so later changes to UI_Scale do not resize
        // anything. At 2 the box is 200x200, the buttons 160x40 and the spacer 20 pixels.
        UI_Scale = 2f;
        box_width = ((int)(100*UI_Scale));
        box_height = ((int)(100*UI_Scale));
        button_width = ((int)(80*UI_Scale));
        button_height = ((int)(20*UI_Scale));
        spacer = ((int)(10*UI_Scale));
    }

    public virtual void OnGUI()
    {
        if (!GameStateMachine.instance)
        {
            return ;
        }
        if (GameStateMachine.instance.getstate()==GameState.GameWon)
        {
            GUISkin skin = PrefabContainer.instance.getSolidSkin();
            if (skin)
            {
                GUI.skin = skin;
            }
            GUI.backgroundColor = Color.cyan;
            int left = (Screen.width/2-box_width/2);
            int top = (Screen.height/2-box_height/2);
            GUI.Box(new Rect(left, top, box_width, box_height), "A Winner is You!");
            // At the default scale, Resume starts 100 pixels and Save & Quit 140 pixels below the
            // top of the box.
            if (GUI.Button(new Rect(left+spacer, top+spacer*3+button_height, button_width, button_height), "Resume"))
            {
                GameStateMachine.instance.setstate_running();
            }
            if (GUI.Button(new Rect(left+spacer, top+spacer*3+2*button_height, button_width, button_height), "Save & Quit"))
            {
                // The save runs before the disconnect and the scene load.
                PlayerSaveManager.instance.SaveGame();
                PhotonNetwork.Disconnect();
                Screen.lockCursor = false;
                Application.LoadLevel("MainMenu");
            }
        }
    }
    
    public virtual void Main()
    {
    }
}
