/*
 * Declares a serializable item type with an empty constructor and an empty Main override.
 */
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class Minion : Item {

	public Minion () {
		
	}

	public override void Main () {

	}
}
