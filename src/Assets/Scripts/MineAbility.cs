/*
 * Subclasses Ability without overriding anything, so it behaves as the base Ability.
 */
using System;
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class MineAbility : Ability {
}
