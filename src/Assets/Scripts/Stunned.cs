/*
 * A timed debuff whose Stuns returns true, so BuffManager.IsStunned and IsImmobilized report true
 * while it is in the list. It shows a stun particle scaled to the parent.
 */
using System;
using UnityEngine;

[Serializable()]
public class Stunned : Buff
{
	private GameObject _particle;

	public Stunned()
	{
	}

	public override void Awake()
	{
		base.Awake();
		_expires = true;
		_icon = IconIndex.Frostbolt;
		_debuff = true;
	}

	public override void Initialize(BuffPacket buffPacket) => base.Initialize(buffPacket);

	public override void Start()
	{
		base.Start();
		_particle = (GameObject)UnityEngine.Object.Instantiate(PrefabContainer.instance.getParticle(ParticleIndex.Stunned), base.transform.position, base.transform.rotation);
		_particle.transform.localScale = base.transform.parent.localScale;
		_particle.transform.parent = base.transform;
	}

	public override void Die()
	{
		UnityEngine.Object.Destroy(_particle);
		base.Die();
	}

	public override void Refresh(BuffPacket buffPacket)
	{
		// Refreshing restarts the timer and replaces the effect and originator instead of
		// stacking.
		CancelInvoke("Die");
		_effect = buffPacket.Effect;
		_originator = buffPacket.Originator;
		DieAfterDuration();
	}

	public override bool Stuns() => true;

	public override string getTooltip() => "Stunned!";
}
