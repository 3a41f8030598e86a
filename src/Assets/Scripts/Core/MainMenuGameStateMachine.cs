using UnityEngine;
using System;

[Serializable()]
public class MainMenuGameStateMachine : MonoBehaviour{	
	// Keeps track of what the game is doing with it's main menu, including
	// the user creating or deleting a save.
	
	[NonSerialized] public static MainMenuGameStateMachine instance;
	
	MainMenuGameState state;
	/// <summary>
	/// The menu always starts at Main.
	/// </summary>
	public MainMenuGameStateMachine(){ state = MainMenuGameState.Main; }
	
	public void Awake (){		
		// Takes whatever FindObjectOfType returns. Duplicates are not removed and the object is
		// not kept across loads.
		instance = (MainMenuGameStateMachine) FindObjectOfType(typeof(MainMenuGameStateMachine));
		if (instance == null) Debug.Log("Could not locate a MainMenuGameState object. \n" + 
		                "You have to have exactly one MainMenuGameState in the scene.");
	
	}
	
	// Determines which state the game is in.
	public MainMenuGameState getstate (){ 
		return state;
	}
	
	public void setState(MainMenuGameState newState){
		state = newState;
	}
}
