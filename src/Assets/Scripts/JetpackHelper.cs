/*
 * Tracks jetpack heat between 1 and 40: HeatUp adds 0.2 per call, and Update cools it by 0.3 per
 * second down to 1.
 */
using UnityEngine;

[System.Serializable]
public class JetpackHelper : MonoBehaviour {
	private float _heat = 1;

	public virtual void Update() {
		CoolOff();
	}

	public virtual float GetHeat() {
		return this._heat;
	}

	private void CoolOff() {
		if(!(_heat <= 1))
			_heat = Mathf.Max(1, _heat - 0.3f * Time.deltaTime);
	}

	public virtual void HeatUp() {
		_heat += 0.2f;
		_heat = Mathf.Min(_heat, 40);
	             }

	public virtual void Die() {
		Object.Destroy(this);
	             }
}
