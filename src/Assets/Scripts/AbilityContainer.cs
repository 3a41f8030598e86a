/*
 * Scene singleton that serves ability icons and particle names by index, setting its static
 * instance in Awake and clearing it on quit.
 */
using UnityEngine;

[System.Serializable]
public class AbilityContainer : MonoBehaviour {
    #region INSTANCE
    [System.NonSerialized]
    public static AbilityContainer instance;
    #endregion

    public Texture2D[] AbilityIcons;
    public string[] AbilityParticles;

    public AbilityContainer () {}

    public virtual void Awake() {
        // Finds whichever AbilityContainer exists rather than assigning this, and only logs when
        // none is found.
        instance = (AbilityContainer) FindObjectOfType(typeof(AbilityContainer));
        if (instance == null)
            Debug.Log("Could not locate a AbilityContainer object.\n" +
            "You must have exactly one AbilityContainer in the scene.");
    }

    public virtual void OnApplicationQuit() {
        instance = null;
    }

    public virtual Texture2D getAbilityIcon(int index) {
        // An index past the end logs and returns entry 0, so each array needs at least one
        // element.
        if (AbilityIcons.Length <= index) {
            Debug.Log(@"Ability icon index " + index + @" out of range!");
            return AbilityIcons[0];
        }
        return AbilityIcons[index];
    }

    public virtual string getAbilityParticle(int index) {
        if (AbilityParticles.Length <= index) {
            Debug.Log(@"Ability particle index " + index + @" out of range!");
            return AbilityParticles[0];
        }
        return AbilityParticles[index];
    }
}
