/*
 * A timed debuff that immobilizes its holder. It shows an ice particle scaled to the parent and
 * tints the parent blue until it dies.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class Frozen : Buff
{
	private GameObject _particle;

	public Frozen()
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
		// The particle takes the parent's local scale and is parented to this buff object so it
		// follows the holder.
		_particle = (GameObject)UnityEngine.Object.Instantiate(PrefabContainer.instance.getParticle(ParticleIndex.Ice), base.transform.position, base.transform.rotation);
		_particle.transform.localScale = base.transform.parent.localScale;
		_particle.transform.parent = base.transform;
		// Colorize and ResetColor do not require a receiver, so holders without those handlers are
		// unaffected.
		base.transform.parent.SendMessage("Colorize", Color.blue, SendMessageOptions.DontRequireReceiver);
	}

	public override void Die()
	{
		base.transform.parent.SendMessage("ResetColor", SendMessageOptions.DontRequireReceiver);
		UnityEngine.Object.Destroy(_particle);
		base.Die();
	}

	public override void Refresh(BuffPacket buffPacket)
	{
		// Cancelling the pending Die before DieAfterDuration restarts the expiry timer instead of
		// leaving two timers running.
		CancelInvoke("Die");
		_effect = buffPacket.Effect;
		_originator = buffPacket.Originator;
		DieAfterDuration();
	}

	public override bool Immobilizes() => true;

	public override string getTooltip() => "Frozen!";
}
