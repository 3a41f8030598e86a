/*
 * Carries one buff request: which buff, who caused it and an effect value. It is built either from
 * raw RPC arguments or from a DamagePacket. The parameterless constructor marks the buff and
 * originator as -1.
 */
using System;

[Serializable()]
public class BuffPacket
{
	public BuffEnum WhichBuff;
	public int Originator;
	public float Effect;

	private bool _initialized;

	public BuffPacket()
	{
		if (_initialized)
			return;
		WhichBuff = (BuffEnum)(-1);
		Originator = -1;
		_initialized = true;
	}

	public BuffPacket(BuffEnum buff, DamagePacket dam)
	{
		if (_initialized)
		{
		}
		else
		{
			WhichBuff = (BuffEnum)(-1);
			Originator = -1;
			_initialized = true;
		}
		WhichBuff = buff;
		Originator = dam.Originator;
		// When the damage has no originator (-1) but does have an owner, the owner is credited
		// instead.
		if (dam.Originator == -1 && dam.Owner != -1)
			Originator = dam.Owner;
		this.Effect = dam.Damage;
	}

	public BuffPacket(BuffEnum buff, DamagePacket dam, float effect)
	{
		if (_initialized)
		{
		}
		else
		{
			WhichBuff = (BuffEnum)(-1);
			Originator = -1;
			_initialized = true;
		}
		WhichBuff = buff;
		Originator = dam.Originator;
		if (dam.Originator == -1 && dam.Owner != -1)
			Originator = dam.Owner;
		// Here the effect is passed in explicitly instead of being taken from the damage amount.
		this.Effect = effect;
	}

	public BuffPacket(int buff, int orig, float effect)
	{
		if (_initialized)
		{
		}
		else
		{
			WhichBuff = (BuffEnum)(-1);
			Originator = -1;
			_initialized = true;
		}
		WhichBuff = (BuffEnum)buff;
		Originator = orig;
		this.Effect = effect;
	}
}
