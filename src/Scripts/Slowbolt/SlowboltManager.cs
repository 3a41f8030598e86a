using UnityEngine;

[System.Serializable]
public class SlowboltManager : LaserManager 
{
	public SlowboltManager()
	{
	
	}
	
	//Scale the speed down a little bit
	public override void setSpeed(float value)
	{
		// The bolt flies at 80% of the requested speed.
		speed = .8f * value;
	}
	
	//In addition to normal damage, add a slow buff.
	protected override void DealDamage(Transform target, Vector3 hitPoint)
	{
		// The slow is applied after the normal damage, to every target hit.
		base.DealDamage(target,hitPoint);
		var buffPacket = new BuffPacket(BuffEnum.Slowing,_damagePacket);
		buffPacket.Effect = 40; //% move speed.
		target.SendMessage("AddBuff",buffPacket,SendMessageOptions.DontRequireReceiver);
	}
}
