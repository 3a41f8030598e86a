/*
 * Heals the parent object every 0.5 seconds by sending TakeDamage a negative amount taken from the
 * heal item. It does nothing until Setup supplies the item.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HealObject : MonoBehaviour {
	
	float _cooldown = 0.5f;
	Heal _healItem;
	Transform _player;
	
	public virtual void Start () {
		_player = transform.parent;
		InvokeRepeating("Heal", _cooldown, _cooldown);
	}
	
	public virtual void Heal () {
		if(!_player || _healItem == null) return;
		// Negative damage heals, so an effect of 10 sends -10.
		_player.SendMessage("TakeDamage", new DamagePacket(-1 * _healItem.getEffect(), -1));
	}
	
	public virtual void Setup (Item heal) {
		_healItem = (Heal)heal;
	}
	
	public virtual void Die () {
		Destroy(gameObject);
	}
}
