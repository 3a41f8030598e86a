/*
 * Carries a push's direction, force and originating id, with shake enabled by default.
 */
using UnityEngine;

[System.Serializable]
public class ImpactPacket {
	
	
	public Vector3 direction;
	public float force;
	public int originator;
	public bool shake;
	
	public ImpactPacket(Vector3 dir, float f, int who) {
		shake = true;
		direction = dir;
		force = f;
		originator = who;
	}
	
	
}
