using UnityEngine;

[System.Serializable]
public class PlayerListManager : Photon.MonoBehaviour {
        #region INSTANCE
        [System.NonSerialized]
    public static PlayerListManager instance;
        #endregion

    public PlayerListManager () {
     }
    public virtual void Awake() {
        // Each Awake overwrites instance, so the last one to wake wins.
        instance = this;
        if (instance == null)
            Debug.Log("Could not locate a PlayerListManager object. \n" +
            "You must have exactly one PlayerListManager in the scene.");
    }
    public virtual void OnApplicationQuit() {
        instance = null;
    }
    /// <summary>
    /// Searches direct children by exact name, skipping the local player. Returns null when nothing
    /// matches and needs GameStateMachine.instance.
    /// </summary>
    public virtual Transform GetOtherPlayer(string name) {
        foreach (Transform t in this.transform)
         {
            if (t == GameStateMachine.instance.GetPlayer()) continue; //If this is the local player, don't accidentally select it
            if (t.name == name) return t;
         }
        return null; //We didn't find a player object with that name
    }
}
