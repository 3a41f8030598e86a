using UnityEngine;

[System.Serializable]
public class FootstepHandler : MonoBehaviour {
	public AudioClip[] FootStepSounds;	// an array of footstep sounds that will be randomly selected from.
	
	public float MinPitch = 1f;	
	public float MaxPitch = 1f;		
 
	public virtual void OnFootstep() {// this function is called by an AnimationEvent.
		// With Min and Max both 1, the pitch never varies.
		float pitch = Random.Range(MinPitch, MaxPitch);  // picks a random pitch, so that the footsteps arn't all identical.
 
		// Integer Random.Range excludes the maximum, so every index is valid. The array needs at
		// least one clip.
		SoundManager.Play(audio, FootStepSounds[Random.Range(0, FootStepSounds.Length)], pitch);
	}
}
