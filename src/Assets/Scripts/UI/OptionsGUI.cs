/*
 * Shows an in-game options window with Unity's immediate-mode GUI, and keeps each setting in a
 * private field that mirrors a PlayerPrefs key. Start loads the fields and writes them straight
 * back, so the mouse, camera, sound and frame-rate settings are applied at once. While either
 * state machine reports an Options state, OnGUI draws the window and its section methods edit the
 * fields. Meanwhile Update calls SaveOptions every frame to write the fields back and reapply
 * them. Leaving through Menu, Jump or the Return button flushes PlayerPrefs to disk and changes
 * state, which hides the window.
 */
using System.Collections.Generic;


[System.Serializable]
public class OptionsGUI : UnityEngine.MonoBehaviour
{
	
/// <summary>
/// Window ID handed to GUILayout.Window; Unity tells windows apart by it, so it must not clash with
/// another window drawn in the same frame.
/// </summary>
private int OPTIONS_WINDOW_ID = 2;
/// <summary>
/// Starts 400 wide, centred horizontally, with its top 200 pixels above the screen centre; the
/// height of 100 is only a start, as GUILayout.Window sizes the window to its contents. On a
/// 1920x1080 screen the corner lands at 760, 340.
/// </summary>
private UnityEngine.Rect optionsWindowRect = new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 200, UnityEngine.Screen.height * 0.5f - 200, 400, 100);
private bool _skipTutorial;
private bool hardcore;
private bool hints;
private bool _toggleSprint;
private bool _invertMouseX;
private bool _invertMouseY;
private float _mouseSensitivityX;
private float _mouseSensitivityY;
private float _cameraFarClipPlane;
private float _cameraFieldOfView;
private float _soundVolume;
private float _musicVolume;
private bool _windowed;
private int _targetFrameRate;
private float _bloom;
private float _screenShake;
private bool _ninetyMode;
private bool _crtMode;
private bool _vsync = true;
private bool _lowParticleMode;
private bool _photosensitiveMode;
private bool godMode;
/// <summary>
/// showList and listEntry are passed by ref to Popup.List, which keeps the dropdown's open flag and
/// chosen index in them across frames; listEntry indexes both resolutions and list.
/// </summary>
private bool showList;
private int listEntry;
/// <summary>
/// Dropdown labels, one per entry in resolutions and in the same order, rebuilt together in
/// ReadPlayerPrefs.
/// </summary>
private UnityEngine.GUIContent[] list;
private UnityEngine.GUIStyle listStyle;
private UnityEngine.Resolution[] resolutions;
public UnityEngine.GUISkin skin;
/// <summary>
/// Refreshed from the "Demo" key on every OnGUI; when true, DebugOptionsWindow hides the God Mode
/// toggle.
/// </summary>
private bool _demo;

[System.NonSerialized]
public static OptionsGUI instance;

public virtual void Awake ()
{
instance = this;
}

public virtual void OnApplicationQuit ()
{
instance = null;
}

public virtual void Start ()
{
// Reading then saving at once pushes the loaded values through SetSensitivity and
// SetCameraOptions, and writes defaults for any keys that were missing.
ReadPlayerPrefs();
SaveOptions();
listStyle = new UnityEngine.GUIStyle();
listStyle.normal.textColor = UnityEngine.Color.white;
// A 2x2 all-white texture becomes the hover background, so the entry under the cursor is
// highlighted; Apply uploads the pixels before use.
UnityEngine.Texture2D mytexture = new UnityEngine.Texture2D(2,2);
UnityEngine.Color[] colors = new UnityEngine.Color[4];
for(int i =0;i<4;i++)
{colors[i] = UnityEngine.Color.white;}
mytexture.SetPixels(colors);
mytexture.Apply();
listStyle.hover.background = mytexture;
listStyle.onHover.background = mytexture;
listStyle.padding.left = listStyle.padding.right = listStyle.padding.top = listStyle.padding.bottom = 4;
}

public virtual void ReadPlayerPrefs ()
{
_skipTutorial = PlayerPrefsX.GetBool("Skip Tutorial",false);
hardcore = PlayerPrefsX.GetBool("Hardcore",false);
hints = PlayerPrefsX.GetBool("Hints",true);
_toggleSprint = PlayerPrefsX.GetBool("Toggle Sprint",false);
_invertMouseX = PlayerPrefsX.GetBool("Invert Mouse Horizontal",false);
_invertMouseY = PlayerPrefsX.GetBool("Invert Mouse Vertical",false);
_mouseSensitivityX = UnityEngine.PlayerPrefs.GetFloat("Mouse Sensitivity X",10.0f);
_mouseSensitivityY = UnityEngine.PlayerPrefs.GetFloat("Mouse Sensitivity Y",10.0f);
_cameraFarClipPlane = UnityEngine.PlayerPrefs.GetFloat("Camera Far Clip Plane",500.0f);
_cameraFieldOfView = UnityEngine.PlayerPrefs.GetFloat("Camera Field Of View",80.0f);
_soundVolume = UnityEngine.PlayerPrefs.GetFloat("Sound Volume",1.0f);
_musicVolume = UnityEngine.PlayerPrefs.GetFloat("Music Volume",1.0f);
_windowed = PlayerPrefsX.GetBool("Windowed Mode",true);
_targetFrameRate = UnityEngine.PlayerPrefs.GetInt("Target Framerate",60);
_bloom = UnityEngine.PlayerPrefs.GetFloat("Bloom",1f);
_screenShake = UnityEngine.PlayerPrefs.GetFloat("Screen Shake",1f);
_ninetyMode = PlayerPrefsX.GetBool("1990 Mode",false);
_crtMode = PlayerPrefsX.GetBool("CRT Mode",false);
_vsync = PlayerPrefsX.GetBool("VSync",true);
_lowParticleMode = PlayerPrefsX.GetBool("Low Particle Mode",false);
_photosensitiveMode = PlayerPrefsX.GetBool("Photosensitive Mode",false);
godMode = PlayerPrefsX.GetBool("God Mode",false);
resolutions = UnityEngine.Screen.resolutions;
// Reversed in place, so the dropdown lists modes in the opposite of the order Unity returns them.
System.Array.Reverse(resolutions);
list = new UnityEngine.GUIContent[resolutions.Length];
for (int i = 0; i < resolutions.Length; i ++) {
// Joins width, "x" and height into a label such as "1920x1080".
list[i] = new UnityEngine.GUIContent(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(resolutions[i].width, "x"), resolutions[i].height));
}
}

public virtual void OnGUI ()
{
if (CanDisplay()) {
// Both state machines are checked, since only one may exist; the main menu returns to Main, while
// in game this path goes to the escape menu.
if (UnityEngine.Input.GetButtonDown("Menu") || (UnityEngine.Input.GetButtonDown("Jump"))) {
	UnityEngine.PlayerPrefs.Save();
	if(MainMenuGameStateMachine.instance)
	MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
	if(GameStateMachine.instance)
	GameStateMachine.instance.setstate_escapemenu();

}
if (skin) {
	UnityEngine.GUI.skin = skin;
}
// The returned rect is stored back and clamped, so a dragged window keeps its place but cannot be
// left off screen.
optionsWindowRect = GUIHelper.ClampToScreen(UnityEngine.GUILayout.Window(OPTIONS_WINDOW_ID,optionsWindowRect,new UnityEngine.GUI.WindowFunction(this.OptionsWindow),"Options"));
// Read after the window is drawn, so a change to the key affects the debug section from the next
// frame.
_demo = PlayerPrefsX.GetBool("Demo",false);
}
}

public virtual void Update ()
{
// Saving every frame while visible makes slider changes take effect live rather than only on exit.
if (CanDisplay() == true) {
	SaveOptions();
   }
}

public virtual void SaveOptions ()
{
PlayerPrefsX.SetBool("Skip Tutorial",_skipTutorial);
PlayerPrefsX.SetBool("Hardcore",hardcore);
PlayerPrefsX.SetBool("Hints",hints);
PlayerPrefsX.SetBool("Toggle Sprint",_toggleSprint);
PlayerPrefsX.SetBool("Invert Mouse Horizontal",_invertMouseX);
PlayerPrefsX.SetBool("Invert Mouse Vertical",_invertMouseY);
UnityEngine.PlayerPrefs.SetFloat("Mouse Sensitivity X",_mouseSensitivityX);
UnityEngine.PlayerPrefs.SetFloat("Mouse Sensitivity Y",_mouseSensitivityY);
// Called after both sensitivity keys are written, so anything in the player's MouseOptions that
// reads them sees the new values.
SetSensitivity();
UnityEngine.PlayerPrefs.SetFloat("Camera Far Clip Plane",_cameraFarClipPlane);
UnityEngine.PlayerPrefs.SetFloat("Camera Field Of View",_cameraFieldOfView);
UnityEngine.PlayerPrefs.SetFloat("Sound Volume",_soundVolume);
UnityEngine.PlayerPrefs.SetFloat("Music Volume",_musicVolume);
PlayerPrefsX.SetBool("Windowed Mode",_windowed);
UnityEngine.PlayerPrefs.SetInt("Target Framerate",_targetFrameRate);
UnityEngine.PlayerPrefs.SetFloat("Bloom",_bloom);
UnityEngine.PlayerPrefs.SetFloat("Screen Shake",_screenShake);
PlayerPrefsX.SetBool("1990 Mode",_ninetyMode);
PlayerPrefsX.SetBool("CRT Mode",_crtMode);
PlayerPrefsX.SetBool("VSync",_vsync);
// Placed after the camera, volume, frame-rate and VSync keys are written, so the components it
// triggers work with current values.
SetCameraOptions();
PlayerPrefsX.SetBool("Low Particle Mode",_lowParticleMode);
PlayerPrefsX.SetBool("Photosensitive Mode",_photosensitiveMode);
PlayerPrefsX.SetBool("God Mode",godMode);
}

public virtual bool CanDisplay ()
{
// True only if a state machine exists and is in its Options state; with neither present the window
// is never shown.
bool flag = false;
if (MainMenuGameStateMachine.instance) {
	flag = flag || MainMenuGameStateMachine.instance.getstate () == MainMenuGameState.Options;
}

if (GameStateMachine.instance) {
	flag = flag || GameStateMachine.instance.getstate () == GameState.Options;
}

return flag;
}

public virtual void OptionsWindow (int id)
{
if (skin) {
	UnityEngine.GUI.skin = skin;
}
UnityEngine.GUI.backgroundColor = UnityEngine.Color.cyan;
UnityEngine.GUI.depth = 6;
GameOptionsWindow();
UnityEngine.GUILayout.Space(12);
ControlOptionsWindow();
UnityEngine.GUILayout.Space(12);
CameraOptionsWindow();
UnityEngine.GUILayout.Space(12);
DebugOptionsWindow();
// Unlike Menu or Jump, Return in game resumes play instead of opening the escape menu.
if (UnityEngine.GUILayout.Button("Return")) {
	UnityEngine.PlayerPrefs.Save();
	if(MainMenuGameStateMachine.instance)
		MainMenuGameStateMachine.instance.setState(MainMenuGameState.Main);
	if(GameStateMachine.instance)
		GameStateMachine.instance.setstate_running();

}
// Only the top 20 pixels, across the full width, act as the drag handle.
UnityEngine.GUI.DragWindow(new UnityEngine.Rect(0,0,100000,20));
}

public virtual void GameOptionsWindow ()
{
UnityEngine.GUILayout.Label("Game Options");
_skipTutorial = UnityEngine.GUILayout.Toggle(_skipTutorial, "Skip Tutorial");
hardcore = UnityEngine.GUILayout.Toggle(hardcore, "Hardcore Mode / Permadeath / YOLO");
hints = UnityEngine.GUILayout.Toggle(hints, "Display Hints");
_toggleSprint = UnityEngine.GUILayout.Toggle(_toggleSprint, "Toggle Sprint");
}

public virtual void ControlOptionsWindow ()
{
UnityEngine.GUILayout.Label("Control Options");
_invertMouseY = UnityEngine.GUILayout.Toggle(_invertMouseY, "Invert Mouse Vertical");
_invertMouseX = UnityEngine.GUILayout.Toggle(_invertMouseX, "Invert Mouse Horizontal");
UnityEngine.GUILayout.BeginHorizontal();
// Rounds to one decimal for display only: 12.345 becomes 123.45, then 123, then 12.3.
var _mX = UnityEngine.Mathf.Round(_mouseSensitivityX * 10) / 10;
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Mouse Sensitivity X: ",_mX));
_mouseSensitivityX = UnityEngine.GUILayout.HorizontalSlider(_mouseSensitivityX, 5.0f, 30.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();
var _mY = UnityEngine.Mathf.Round(_mouseSensitivityY * 10) / 10;
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Mouse Sensitivity Y: ",_mY));
_mouseSensitivityY = UnityEngine.GUILayout.HorizontalSlider(_mouseSensitivityY, 5.0f, 30.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
}

public virtual void CameraOptionsWindow ()
{
UnityEngine.GUILayout.Label("Camera Options");
UnityEngine.GUILayout.BeginHorizontal();

// Display rounding only; the stored value keeps its fraction.
var _fcp = UnityEngine.Mathf.Round(_cameraFarClipPlane);
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("View Distance: ",_fcp));
_cameraFarClipPlane = UnityEngine.GUILayout.HorizontalSlider(_cameraFarClipPlane, 100.0f, 2000.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();

var _fov = UnityEngine.Mathf.Round(_cameraFieldOfView);
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Field of View: ",_fov));
_cameraFieldOfView = UnityEngine.GUILayout.HorizontalSlider(_cameraFieldOfView, 45.0f, 120.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();

// Volumes are stored 0 to 1 and shown as percent: 0.456 becomes 45.6, rounded to 46.
var _sv = UnityEngine.Mathf.Round(_soundVolume * 100);
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Sound Volume: ",_sv));
_soundVolume = UnityEngine.GUILayout.HorizontalSlider(_soundVolume, 0.0f, 1.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();

var _mv = UnityEngine.Mathf.Round(_musicVolume * 100);
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Music Volume: ",_mv));
_musicVolume = UnityEngine.GUILayout.HorizontalSlider(_musicVolume, 0.0f, 1.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();
_vsync = UnityEngine.GUILayout.Toggle(_vsync, "Vertical Sync");
_windowed = UnityEngine.GUILayout.Toggle(_windowed, "Windowed Mode");
UnityEngine.GUILayout.EndHorizontal();
// The frame-rate slider appears only with VSync off, matching SetCameraOptions, which sets
// vSyncCount to 0 in that case.
if (!_vsync) {
	UnityEngine.GUILayout.BeginHorizontal();
	UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Max Frame Rate: ",_targetFrameRate));
	// Rounded so the field stays a whole number of frames.
	_targetFrameRate = UnityEngine.Mathf.RoundToInt(UnityEngine.GUILayout.HorizontalSlider(_targetFrameRate, 10.0f, 240.0f, UnityEngine.GUILayout.Width(150)));
	UnityEngine.GUILayout.EndHorizontal();
}
UnityEngine.GUILayout.BeginHorizontal();

var _b = UnityEngine.Mathf.Round(_bloom * 10) / 10;
UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Bloom: ",_b));
_bloom = UnityEngine.GUILayout.HorizontalSlider(_bloom, 0.0f, 5.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();

var _ss = UnityEngine.Mathf.Round(_screenShake * 10) / 10;
// The number is shown below 5; at the slider's top the word replaces it, and so does 4.96, which
// rounds to 5.0 (49.6 becomes 50, then 5.0).
if(_ss < 5)
{UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Screen Shake: ",_ss));}
else
{UnityEngine.GUILayout.Label(Boo.Lang.Runtime.RuntimeServices.op_Addition("Screen Shake: ", "Milkshake") );}
_screenShake = UnityEngine.GUILayout.HorizontalSlider(_screenShake, 0.0f, 5.0f, UnityEngine.GUILayout.Width(150));
UnityEngine.GUILayout.EndHorizontal();
UnityEngine.GUILayout.BeginHorizontal();
_ninetyMode = UnityEngine.GUILayout.Toggle(_ninetyMode, "1990 Mode");
_crtMode = UnityEngine.GUILayout.Toggle(_crtMode, "CRT Mode");
UnityEngine.GUILayout.EndHorizontal();
// Popup.List returns true when an entry is chosen; the resolution is then applied at once, full
// screen unless Windowed Mode is ticked, so toggling Windowed Mode alone changes nothing on screen
// here.
if(Popup.List(new UnityEngine.Rect(200, 30, 150, 20), ref showList, ref listEntry, new UnityEngine.GUIContent("Set Screen Resolution"), list, listStyle) == true)
UnityEngine.Screen.SetResolution(resolutions[listEntry].width, resolutions[listEntry].height, !_windowed);
}

public virtual void DebugOptionsWindow ()
{
UnityEngine.GUILayout.Label("Debug Options");
_lowParticleMode = UnityEngine.GUILayout.Toggle(_lowParticleMode, "Low Particle Mode (Better Performance)");
_photosensitiveMode = UnityEngine.GUILayout.Toggle(_photosensitiveMode, "Photosensitive Mode (Requires Reload)");
if(!_demo)
godMode = UnityEngine.GUILayout.Toggle(godMode, "God Mode (Invulnerability)");
else {
// In demo builds the toggle is hidden and the God Mode key is written false here.
PlayerPrefsX.SetBool("God Mode",false);}
}

public virtual void SetSensitivity ()
{
// Returns quietly when there is no game state machine or no player, as on the main menu.
if (!GameStateMachine.instance) {
	return;
}
if (!GameStateMachine.instance.GetPlayer()) {
	return;
}
var mopt = GameStateMachine.instance.GetPlayer().GetComponent(typeof(MouseOptions)) as MouseOptions;
if (mopt) {
	mopt.ApplyMouseOptions();
} else {
	UnityEngine.Debug.Log("Couldn\'t find Mouse options");
}
}

public virtual void SetCameraOptions ()
{
if (!UnityEngine.Camera.main) {
	return;
}
// Looks on the main camera first, then on its parent.
var opt = UnityEngine.Camera.main.GetComponent(typeof(CameraOptions)) as CameraOptions;
if (!opt) {
	opt = UnityEngine.Camera.main.transform.parent.GetComponent(typeof(CameraOptions)) as CameraOptions;
}
if (opt) {
	opt.ApplyCameraOptions();
} else {
	UnityEngine.Debug.Log("Couldn\'t find camera options");
}
var snd = UnityEngine.Camera.main.GetComponent(typeof(SoundManager)) as SoundManager;
if (!snd) {
	snd = UnityEngine.Camera.main.transform.parent.GetComponent(typeof(SoundManager)) as SoundManager;
}
if (snd) {
	snd.SetVolume();
} else {
	UnityEngine.Debug.Log("Couldn\'t find soundManager");
}
if (MusicPlayer.instance) {
	MusicPlayer.instance.SetVolume();
} else {
	UnityEngine.Debug.Log("Couldn\'t find MusicPlayer ");
}
// Set on every save; vSyncCount is then 1 when VSync is on, or 0 when it is off.
UnityEngine.Application.targetFrameRate = _targetFrameRate;
if (!_vsync)
	UnityEngine.QualitySettings.vSyncCount = 0;
else
	UnityEngine.QualitySettings.vSyncCount = 1;
}

        public virtual void Main()
        {
        }

    }
