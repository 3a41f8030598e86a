/*
 * Shakes the local player's camera on recoil. Kick adds a random upward and sideways offset to a
 * target rotation. Each frame the target decays toward identity and the camera's local rotation
 * moves toward the target. Only the first instance whose grandparent PhotonView belongs to this
 * client claims the static instance.
 */
using UnityEngine;

[System.Serializable]
public class CameraShakeManager : Photon.MonoBehaviour {
	
	public bool Pause;
	[System.NonSerialized] public static CameraShakeManager instance;
	
	float riseSpeed = 150f;
	float fallSpeed = 10f;
	
	Quaternion _targetRotation = Quaternion.identity;
	
	public virtual void Awake () {
		if(!instance && ((PhotonView)transform.parent.parent.GetComponent(typeof(PhotonView))).isMine) {
			instance = this;
		}
	}
	
	public virtual void OnApplicationQuit () {
		instance = null;
	}
	
	void OnFire (float verticalRecoil, float leftRecoil, float rightRecoil) {
		// The pitch offset is negative, between half and all of the vertical recoil. The yaw
		// offset ranges from minus left recoil to plus right recoil.
		Vector3 shake = new Vector3(Random.Range(-verticalRecoil * 0.5f, -verticalRecoil), Random.Range(-leftRecoil, rightRecoil), 0f);

		_targetRotation.eulerAngles = _targetRotation.eulerAngles + shake;
	}
	
	void UpdateCameraPosition() {
		transform.localRotation = Quaternion.Lerp(transform.localRotation, _targetRotation, GetCenterRatio(riseSpeed));
	}
	
	void DecayTargetRotation() {
		_targetRotation = Quaternion.Lerp(_targetRotation, Quaternion.identity, GetCenterRatio(fallSpeed));
	}
	
	/// <summary>
	/// Returns a blend fraction equal to the frame-scaled speed divided by the target's Euler
	/// magnitude. For example, magnitude 20 with speed 10 at deltaTime 0.01 gives 10/20 = 0.5.
	/// </summary>
	float GetCenterRatio(float speed) {
		speed *= Time.deltaTime * 100f;
		
		float centerRatio = 1f;
		if (_targetRotation.eulerAngles.magnitude > 0.01f)
			centerRatio = (_targetRotation.eulerAngles.magnitude - speed) / _targetRotation.eulerAngles.magnitude;
		return 1f - centerRatio;
	}
	
	public virtual void Update () {
		DecayTargetRotation();
		UpdateCameraPosition();
	}
	
	public virtual void Kick (float kick) {
		// Scales the kick by 10 and caps it at 200, so 5 becomes 50 and 30 becomes 200.
		kick = Mathf.Min(10f * kick, 200f);
		
		OnFire(kick, 1.5f, 3f);
	}
	
	public virtual void AddSway (float sway) {
		((MouseLook)transform.parent.parent.GetComponent(typeof(MouseLook))).Sway(sway);
		((MouseLook)transform.parent.GetComponent(typeof(MouseLook))).Sway(sway);
	}
}
