using UnityEngine;

[System.Serializable]
public class SlowingLasgunLaser : LasgunLaser 
{
	public SlowingLasgunLaser()
	{
	
	}
	
	//Do normal damage, but also apply a slowing buff to the target.
	protected override void DealDamage(Transform target, Vector3 hitPoint)
	{
		DamagePacket packet = _lasgun.getDamageFinal();
	
		// Damage comes from the lasgun's final damage, while the slow is built from this laser's
		// own packet.
		target.SendMessage("TakeDamage",_lasgun.getDamageFinal(),SendMessageOptions.DontRequireReceiver);
		
		var buffPacket = new BuffPacket(BuffEnum.Slowing,_damagePacket);
		buffPacket.Effect = 50;
		target.SendMessage("AddBuff",buffPacket,SendMessageOptions.DontRequireReceiver);
	}
}
