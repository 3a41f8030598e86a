/*
 * Keeps the status effects on one networked object as components on a child "Buffs" transform and
 * answers movement queries from them. AddBuff sends a request to the owning client. AddBuffRPC
 * then either creates a component of the matching type or refreshes the one already there, and
 * echoes the add to other clients. The query methods test or sum every buff in the list. Each loop
 * over the list also drops entries that compare equal to null, which for Unity objects includes
 * destroyed components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable()]
public class BuffManager : Photon.MonoBehaviour
{
	private List<Buff> _buffs;
	private Transform _buffTransform;

	private bool _isPlayer;

	public BuffManager() => _buffs = new List<Buff>();

	public virtual void Awake()
	{
		// Reuses an existing child named "Buffs" if there is one; otherwise one is created at the
		// object's position and parented to it so the buff components move with the holder.
		_buffTransform = base.transform.FindChild("Buffs");

		// Objects with an InventoryControl count as players, which decides where AddBuff sends
		// requests it does not own.
		if (base.transform.GetComponent(typeof(InventoryControl)))
			_isPlayer = true;

		if (!_buffTransform)
		{
			_buffTransform = new GameObject("Buffs").transform;
			_buffTransform.position = base.transform.position;
			_buffTransform.parent = base.transform;
		}
	}

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		for (int index = 0; index < _buffs.Count; index++)
		{
			Buff buff = _buffs[index];
			if (buff == null)
			{
				_buffs.Remove(buff);
				// Stepping the index back after Remove makes the entry that shifted into this slot
				// get checked next instead of being skipped.
				index--;
			}
		}
	}

	[Boo.Lang.DuckTyped()]
	public virtual object AddBuff(BuffPacket buffPacket)
	{
		object result;
		// Only the photonView owner applies a buff directly; other clients forward the request and
		// return a default BuffPacket (buff and originator -1) instead of a Buff.
		if (!base.photonView.isMine)
		{
			// Player targets are sent to the network player their InventoryControl reports; other
			// objects go to the master client.
			if (_isPlayer)
				base.photonView.RPC("AddBuffRPC", ((InventoryControl)base.transform.GetComponent(typeof(InventoryControl))).GetNetworkPlayer(), buffPacket.WhichBuff, buffPacket.Originator, buffPacket.Effect);
			else
				base.photonView.RPC("AddBuffRPC", PhotonTargets.MasterClient, buffPacket.WhichBuff, buffPacket.Originator, buffPacket.Effect);
			result = new BuffPacket();
		}
		else
			result = AddBuffRPC((int)buffPacket.WhichBuff, buffPacket.Originator, buffPacket.Effect);
		return result;
	}

	[RPC]
	public virtual Buff AddBuffRPC(int which, int orig, float effect)
	{
		// The owner rebroadcasts the add to all other clients with an effect of 0, so remote
		// copies get the buff type and originator but no effect value.
		if (base.photonView.isMine)
			base.photonView.RPC("AddBuffRPC", PhotonTargets.Others, which, orig, (float)0);

		BuffPacket buffPacket = new BuffPacket(which, orig, effect);
		Buff result = null;

		// A value matching no case leaves the base Buff type, which GetBuff and AddComponent then
		// use as is.
		Type type = typeof(Buff);
		switch (buffPacket.WhichBuff)
		{               
			case BuffEnum.OnFire:
				type = typeof(OnFire);            
				break;
			case BuffEnum.Frozen:
				type = typeof(Frozen);
				// Freezing an object tagged "Enemy" also grants an achievement.
				if (base.transform.CompareTag("Enemy"))
				   AchievementManager.instance.Achieve(AchievementIndex.IcedIceBaby);
				break;
			case BuffEnum.Slowing:
				type = typeof(Slowing);              
				break;
			case BuffEnum.Sprinting:
				type = typeof(Sprinting);               
				break;
			case BuffEnum.Stunned:
				type = typeof(Stunned);           
				break;
			default:
				break;
		}

		Buff currentBuff = GetBuff(type);

		// Only one buff of each exact type exists at a time: a repeat add refreshes the existing
		// one, and then null is returned.
		if (!currentBuff)
		{
			result = (Buff)_buffTransform.gameObject.AddComponent(type);
			result.Initialize(buffPacket);
			_buffs.Add(result);
		}
		else
			currentBuff.Refresh(buffPacket);

		return result;
    }

	public virtual Buff GetBuff(Type buffType)
	{
		// Matches on each buff's exact runtime type, so a subclass of the requested type is not
		// returned.
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(_buffs);
		while (enumerator.MoveNext())
		{
			object obj = enumerator.Current;
			if (!(obj is Buff))
				obj = Boo.Lang.Runtime.RuntimeServices.Coerce(obj, typeof(Buff));
			var buff = (Buff)obj;
			if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetTypeOf(buff), buffType))
				return buff;
		}
		return null;
	}

	public virtual void RemoveAllBuffs()
	{
		for (int index = 0; index < _buffs.Count; index++)
		{
			Buff buff = _buffs[index];
			if (buff == null)
			{
				_buffs.Remove(buff);
				index--;
				continue;
			}
			// Die is called on each live buff; the list itself is not cleared here.
			buff.Die();
		}
	}

	public virtual bool IsImmobilized()
	{
		// A stun counts as immobilizing even if no buff's Immobilizes returns true.
		if (IsStunned())
			return true;
		for (int index = 0; index < _buffs.Count; index++)
		{
			Buff buff = _buffs[index];
			if (buff == null)
			{
				_buffs.Remove(buff);
				index--;
				continue;
			}
			if (buff.Immobilizes())
				return true;
		}
		return false;
	}

	public virtual bool IsStunned()
	{
		for (int index = 0; index < _buffs.Count; index++)
		{
			Buff buff = _buffs[index];
			if (buff == null)
			{
				_buffs.Remove(buff);
				index--;
				continue;
			}
			if (buff.Stuns())
				return true;
		}
		return false;
	}

	public virtual float SlowAmount()
	{
		float slow = 0;
		for (int index = 0; index < _buffs.Count; index++)
		{
			Buff buff = _buffs[index];
			if (buff == null)
			{
				_buffs.Remove(buff);
				index--;
			}
			else
				slow += buff.Slows();
		}
		// Slows values are percentages: Slowing's 30 plus a Sprinting of effect 20 (Slows -20) sum
		// to 10, giving 0.1. The clamp caps the combined slow at 95 percent and a speed-up at -2.
		slow *= 0.01f;
		slow = Mathf.Clamp(slow, -2, 0.95f);
		return slow;
	}
}
