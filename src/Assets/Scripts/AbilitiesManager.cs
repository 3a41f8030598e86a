/*
 * Holds two fixed-size arrays of Ability references, one for every ability the player has (10
 * entries) and one for equipped slots (9 entries), both created empty in Start. Slot-based calls
 * read and write the equipped array by casting AbilitySlot to an index. TryAbility fires the
 * equipped ability and, when it reports a positive deactivate timer, runs a coroutine that
 * deactivates it after that many seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
[SerializeAll]
public class AbilitiesManager : MonoBehaviour {
    int NUM_ABILITIES = 10;
    public Ability[] Abilities;

    int NUM_EQUIPPED_ABILITIES = 9;
    public Ability[] EquippedAbilities;

    public virtual void Start() {
        SetupAvailableAbilities();
        SetupEquippedAbilities();
    }
    void SetupAvailableAbilities() {
        Abilities = new Ability[NUM_ABILITIES];
        for(int i=0; i < Abilities.Length; i++)
            Abilities[i] = null;
    }
    void SetupEquippedAbilities() {
        EquippedAbilities = new Ability[NUM_EQUIPPED_ABILITIES];
        for(int i=0; i < EquippedAbilities.Length; i++)
            EquippedAbilities[i] = null;
    }

    public virtual Ability getAbility(AbilityIndex index) {
        // Builds the array on demand, so a caller that reaches this before Start gets a null entry
        // rather than a null array.
        if (object.ReferenceEquals(Abilities, null)) SetupAvailableAbilities();
        return Abilities[(int) index];
    }
    public virtual Ability[] getAbilities() {
        if (object.ReferenceEquals(Abilities, null)) SetupAvailableAbilities();
        return Abilities;
    }
    /// <summary>
    /// Counts abilities with level above 0 first, then fills an exactly sized array in a second
    /// pass; with none found it returns null, not an empty array.
    /// </summary>
    public virtual Ability[] getAvailableAbilities() {
        var count = 0;
        for(int i=0; i < Abilities.Length; i++) {
            if (Abilities[i] == null) continue;
            if (Abilities[i].getLevel() > 0) count++;
        }
        //If we don't have any abilities available, return null.
        if (count == 0) return null;
        //Now create an array populated with those abilities.
        var availableAbilities = new Ability[count];
        count = 0;
        for(int i=0; i < Abilities.Length; i++) {
            if (Abilities[i] == null) continue;
            if (Abilities[i].getLevel() > 0) {
                availableAbilities[count] = Abilities[i];
                count++;
            }
        }
        return availableAbilities;
    }

    public virtual Ability getEquippedAbility(AbilitySlot i) {
        return EquippedAbilities[(int) i];
    }
    public virtual Ability[] getEquippedAbilities() {
        return EquippedAbilities;
    }


    public virtual void unequipAbility(AbilitySlot i) {
        EquippedAbilities[(int) i] = null;
    }

    public virtual void equipAbility(AbilitySlot i, Ability a) {
        EquippedAbilities[(int) i] = a;
    }

    public virtual void TryAbility(int index) {
        if (EquippedAbilities[index] == null) return;
        var a = EquippedAbilities[index];
        a.TryAbility();
        // Example: a timer of 2 schedules Deactivate two seconds after this call.
        if(a.DeactivateTimer() > 0) StartCoroutine(DeactivateAfterTime(a));
    }

    public virtual void DeactivateAbility(int index) {
        if (EquippedAbilities[index] == null) return;
        var a = EquippedAbilities[index];
        a.Deactivate();
     }
    IEnumerator DeactivateAfterTime(Ability a) {
        yield return new WaitForSeconds(a.DeactivateTimer());
        a.Deactivate();
    }	
	
	public virtual void DeactivateAllAbilities() {
		// Treats each AbilitySlot value as an index into the equipped array, and DeactivateAbility
		// skips empty slots.
		foreach(int i in Enum.GetValues(typeof(AbilitySlot))) DeactivateAbility(i);		
   	}
}
