/*
 * A three-second debuff that hurts its parent through periodic TakeDamage messages, with a fire
 * particle at the centre of the parent's collider when it has one.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class OnFire : Buff
{
	private float _period;
	private GameObject _particle;

	public OnFire() => _period = 0.5f;

	public override void Awake()
	{
		base.Awake();
		_expires = true;
		_icon = IconIndex.Fireball;
		_debuff = true;
		_duration = 3;
	}

	public override void Initialize(BuffPacket buffPacket)
	{
		base.Initialize(buffPacket);
		// The packet's effect is the total damage, spread over the ticks: with period 0.5 and
		// duration 3, an effect of 60 gives 0.5*60/3 = 10 per tick, six ticks in all.
		_effect = _period * _effect / _duration;
	}

	public override void Start()
	{
		base.Start();
		// The first tick comes after 0.1 seconds, then one every half second.
		InvokeRepeating("DealDamage", 0.1f, _period);
		Vector3 particlePosition = base.transform.position;
		if (base.transform.parent.collider)
			particlePosition = base.transform.parent.collider.bounds.center;
		_particle = (GameObject)UnityEngine.Object.Instantiate(PrefabContainer.instance.getParticle(ParticleIndex.Fire), particlePosition, base.transform.rotation);
		_particle.transform.parent = base.transform;
	}

	public virtual void DealDamage()
	{
		// No damage is dealt once the buff has no parent.
		if (!base.transform.parent)
			return;
		DamagePacket damagePacket = new DamagePacket(_effect, _originator);
		base.transform.parent.SendMessage("TakeDamage", damagePacket, SendMessageOptions.DontRequireReceiver);
	}

	public override void Die()
	{
		UnityEngine.Object.Destroy(_particle);
		base.Die();
	}

	public override void Refresh(BuffPacket buffPacket)
	{
		CancelInvoke("Die");
		// A refresh replaces the per-tick damage instead of adding to it, computed the same way as
		// Initialize, and restarts the timer.
		_effect = _period * buffPacket.Effect / _duration;
		_originator = buffPacket.Originator;
		DieAfterDuration();
	}

	public override string getTooltip() => "On Fire!";
}
