/*
 * A timed debuff whose Slows value is read by BuffManager.SlowAmount. It asks the parent to
 * recompute its movement speed when applied, refreshed and removed, and shows a slow particle with
 * a blue tint.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class Slowing : Buff
{
	private GameObject _particle;

	public Slowing()
	{
	}

	public override void Awake()
	{
		base.Awake();
		_expires = true;
		_icon = IconIndex.Frostbolt;
		_debuff = true;
		// The default of 30 becomes a 30 percent slow after SlowAmount scales by 0.01, lasting 1.5
		// seconds.
		_effect = 30;
		_duration = 1.5f;
	}

	public override void Start()
	{
		base.Start();
		base.transform.parent.SendMessage("UpdateMovementSpeed", SendMessageOptions.DontRequireReceiver);
		_particle = (GameObject)UnityEngine.Object.Instantiate(PrefabContainer.instance.getParticle(ParticleIndex.Slowed), base.transform.position, base.transform.rotation);
		_particle.transform.localScale = base.transform.parent.localScale;
		_particle.transform.parent = base.transform;
		base.transform.parent.SendMessage("Colorize", Color.blue, SendMessageOptions.DontRequireReceiver);
	}

	public override void Die()
	{
		UnityEngine.Object.Destroy(_particle);
		// The effect is zeroed before UpdateMovementSpeed so the recomputation no longer counts
		// this slow while the component still exists.
		_effect = 0;
		base.transform.parent.SendMessage("UpdateMovementSpeed", SendMessageOptions.DontRequireReceiver);
		base.transform.parent.SendMessage("ResetColor", SendMessageOptions.DontRequireReceiver);
		base.Die();
	}

	public override void Refresh(BuffPacket buffPacket)
	{
		CancelInvoke("Die");
		_effect = buffPacket.Effect;
		_originator = buffPacket.Originator;
		// Speed is recomputed at once because the refreshed effect may differ.
		base.transform.parent.SendMessage("UpdateMovementSpeed", SendMessageOptions.DontRequireReceiver);
		DieAfterDuration();
	}

	public override float Slows() => _effect;

	public override string getTooltip() => "Slowed!";
}
