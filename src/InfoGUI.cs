/*
 * Shows an info terminal's text in a draggable, centred window while the game is in the Info
 * state. setInfoTerminal supplies the text, copied once, and recentres the window. Each OnGUI pass
 * draws a corner Return button and the window; Menu, Jump or either Return button sets the state
 * back to running.
 */
using System;

using UnityEngine;

[Serializable]
public class InfoGUI : MonoBehaviour
{
  [NonSerialized]
  public static InfoGUI instance;

  private InfoTerminalManager info;
  private string _description;

  private GUISkin skin;
  private int WINDOW_ID = 2;
  private Rect _windowRect = new Rect(900,500,250,100);

  public virtual void OnApplicationQuit()
  {
    instance = null;
  }

  public virtual void setInfoTerminal(InfoTerminalManager newInfo)
  {
    info = newInfo;
    _description = info.getText();

    // Centres the 250x100 window by subtracting half its size, e.g. a 1920x1080 screen gives x =
    // 960 - 125 = 835 and y = 540 - 50 = 490.
    _windowRect.x = Screen.width * .5f - 125;
    _windowRect.y = Screen.height * .5f - 50;
  }

  public virtual void OnGUI()
  {
    if (GameStateMachine.instance.getstate() == GameState.Info)
    {
      skin = PrefabContainer.instance.getSolidSkin();
      if (skin)
        GUI.skin = skin;

      if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Jump"))
        GameStateMachine.instance.setstate_running();

      ReturnButton();

      GUI.backgroundColor = Color.cyan;
      _windowRect = GUIHelper.ClampToScreen(GUILayout.Window(WINDOW_ID, _windowRect, InfoWindow, "Information"));
    }
  }

  private void InfoWindow(int id)
  {
    if (skin)
      GUI.skin = skin;
    GUI.backgroundColor = Color.cyan;
    GUI.depth = 6;

    // Alignment is set on the shared skin's label style, so it is put back to upper-left after the
    // label.
    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
    GUILayout.Label(_description);
    GUI.skin.label.alignment = TextAnchor.UpperLeft;

    if (GUILayout.Button("Return"))
      GameStateMachine.instance.setstate_running();

    // Only the top 20 pixels, the title bar, start a drag; the large width just covers any window
    // width.
    GUI.DragWindow(new Rect(0, 0, 100000, 20));
  }

  private void ReturnButton()
  {
    int width = 85;
    int height = 25;

    if (skin)
      GUI.skin = skin;
    GUI.backgroundColor = Color.cyan;
    GUI.depth = 10;

    if (GUI.Button(new Rect(Screen.width - width, 0, width, height), "Return"))
      GameStateMachine.instance.setstate_running();
  }



  public virtual void Main()
  {
    // Fills the static instance field from the scene; OnApplicationQuit clears it again.
    instance = (InfoGUI)FindObjectOfType(typeof(InfoGUI));

    if (instance == null)
    {
      Debug.Log("Could not locate a InfoGUI object. \n" +
                 "You have to have exactly one InfoGUI in the scene.");
    }
  }
}
