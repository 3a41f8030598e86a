/*
 * Serves as the base for temporary effects. On Start an effect moves under the "Temporary Objects"
 * holder and schedules its own destruction after its duration. Setting an enemy calls Setup, which
 * subclasses override along with Die and Description. isFriendly decides whether another object
 * shares this effect's side. Incoming damage is ignored.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Effect : Photon.MonoBehaviour {

	public bool DrawGizmos;
	
	protected DamagePacket _damage = new DamagePacket(0f, -1);
	protected float _cooldown = 1f;
	protected float _duration = 300f;
	
	protected Color _color = Color.red;
	protected float _ramConsumed;
	protected float _radius = 3f;
	
	protected Transform Originator;
	protected Transform Enemy;
	
	protected float _nextEffectTime;
	protected float _startTime;
	
	public virtual void Start () {
		transform.parent = GameObject.Find("Temporary Objects").transform;
		StartCoroutine(WaitThenDie());
	}
	
	public virtual Color GetColor () {
		return _color;
	}
	
	public virtual Transform GetOriginator () {
		return Originator;
	}
	
	public virtual void SetOriginator (Transform value) {
		Originator = value;
	}
	
	public virtual void SetEnemy (Transform value) {
		Enemy = value;
		Setup();
	}
	
	public virtual float GetProgress () { // 0-1
		// Goes from 0 at start to 1 at expiry; with a 300-second duration it reads 0.5 after 150
		// seconds.
		return (Time.time - _startTime) / _duration;
	}
	
	public virtual void TakeDamage (DamagePacket packet) {
		// Ignore damage!
	}
	
	protected virtual System.Collections.IEnumerator WaitThenDie () {
		_startTime = Time.time;
		// The duration is read when the coroutine starts from Start, so subclasses must set it
		// before then.
		yield return new WaitForSeconds(_duration);
		Die();
	}
	
	/// <summary>
	/// Returns true when another client owns the view, or when other is the originator itself. It
	/// also returns true for an enemy or effect whose originator matches, for any player when the
	/// originator is a player, and for anything with none of those three tags. It returns false
	/// when there is no originator.
	/// </summary>
	protected virtual bool isFriendly (Transform other) {
		// Effects are not multiplayer.
		if(!photonView.isMine)
			return true;
		
		if(Originator) {
			if(other == Originator)
				return true;
			
			Transform originator = null;
			if(other.CompareTag("Enemy")) {
				EnemyAI otherEnemy = (EnemyAI)other.GetComponent(typeof(EnemyAI));
				// The EnemyAI component may sit on the parent of the collider that was hit.
				if(!otherEnemy) otherEnemy = (EnemyAI)other.parent.GetComponent(typeof(EnemyAI));
				originator = otherEnemy.GetOriginator();

			}
			else if(other.CompareTag("Effect")) {
				Effect otherEffect = (Effect)other.GetComponent(typeof(Effect));
				if(!otherEffect) otherEffect = (Effect)other.parent.GetComponent("Effect");
				originator = otherEffect.GetOriginator();
				
			}
			else if(other.CompareTag("Player")) {
				if(Originator.CompareTag("Player")) return true;
			}
			else
				return true;
			
			if(Originator == originator) return true;
		}
		return false;
	}
	
	protected virtual void Setup () {
		
	}
	
	public virtual void Die () {
		Destroy(gameObject);
	}
	
	public virtual string Description () {
		return string.Empty;
	}
}
