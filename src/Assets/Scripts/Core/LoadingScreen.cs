/*
 * Draws a centred loading box and starts loading the "main" level additively once, then destroys
 * its own object.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadingScreen : MonoBehaviour {
	bool Loaded = false;
	public void OnGUI () {	
		float height = Screen.height * 0.5f - 15;
		float inset = Screen.width * 0.5f - 50;
		
		GUI.Box( new Rect( inset, height, 100, 30 ), "Jacking in...");
		
		if (!Loaded){
			Application.LoadLevelAdditive("main");
			Loaded = true;		
		}
		
		Destroy(gameObject);
	}
}
