/*
 * Awards the achievement chosen in the inspector when a collider tagged Player enters this trigger
 * and it is the state machine's current player.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementTriggerZone : MonoBehaviour
{
    public AchievementIndex Achievement = AchievementIndex.CorporateLadder;

    public void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") &&
            other.transform == GameStateMachine.instance.GetPlayer())
            AchievementManager.instance.Achieve(Achievement);
    }
}
