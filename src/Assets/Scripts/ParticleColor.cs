/*
 * Tints the attached particle system by setting its material's _TintColor property.
 */
using UnityEngine;

[System.Serializable]
public class ParticleColor : MonoBehaviour {

	public ParticleColor () {
	}

	public virtual void SetColor(Color color) {
		particleSystem.renderer.material.SetColor("_TintColor", color);
	}
}
