/*
 * Holds one hit's damage with sender and owner ids, a crit flag and a location; the constructors
 * differ in whether owner differs from sender or crit is set.
 */
using UnityEngine;
[System.Serializable]
public class DamagePacket{
	public float Damage = 0;
	public int Originator = -1;
	public int Owner = -1;
	public bool Crit = false;
	public Vector3 Location = Vector3.zero;

	public DamagePacket(float dmg, int whom){
		Damage = dmg;
		Originator = whom;
		Owner = whom;
	}
	
	public DamagePacket(float dmg, int whoSent, int whoOwns){
		Damage = dmg;
		Originator = whoSent;
		Owner = whoOwns;
	}

	public DamagePacket(float dmg, int whom, bool critical){
		Damage = dmg;
		Originator = whom;
		Owner = whom;
		Crit = critical;
	}
}
