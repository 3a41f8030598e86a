/*
 * Declares an empty serializable component with no fields or behavior of its own.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class MiniMinionAbility : MonoBehaviour {
}
