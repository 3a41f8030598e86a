using UnityEngine;

// On the "Temporary Objects" category: in Low Particle Mode, turns off the particles of the objects placed under it.
[System.Serializable]
public class ParticleOff : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		if (PlayerPrefsX.GetBool("Low Particle Mode", false))
			foreach (Component particles in GetComponentsInChildren(typeof(ParticleSystem)))
				Destroy(particles);
	}
}
