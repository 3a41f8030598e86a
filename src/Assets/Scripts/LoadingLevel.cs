/*
 * Shows a centered 100 by 30 box with a loading message whenever the game state machine is in the
 * Loading state.
 */
using UnityEngine;
using System;
[System.Serializable]
public class LoadingLevel : MonoBehaviour {
	public virtual void OnGUI() {
		if (GameStateMachine.instance.getstate() == GameState.Loading)
			DisplayLoadingScreen();
	}

	public virtual void DisplayLoadingScreen(){
		var posY = Screen.height*.5f - 15;
		var posX = Screen.width*.5f - 50;
		GUI.Box(new Rect(posX,posY,100,30), "Jacking in...");
	}
	
	public virtual void Main(){ }
}
