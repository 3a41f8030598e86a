/*
 * Missile built on LaserManager. A short forward raycast in each collision check ends its flight,
 * and dying makes it explode on every client. The explosion shows sound and particles everywhere,
 * but only the owner applies effects: a camera shake to players within ten times the blast radius,
 * then damage and knockback to non-friendly objects inside the radius.
 */
using UnityEngine;

[System.Serializable]
public class MissileManager : LaserManager 
{
	protected float _radius;
	
	public MissileManager()
	{
		_radius = 1.5f;
	}
	
	protected override void CheckCollision()
	{
		var direction = transform.forward;
		// Distance covered in one physics step. When speed is zero, a fixed quarter-unit probe is
		// used instead.
		var wallCheckDistance = speed * Time.fixedDeltaTime;
		if (wallCheckDistance == 0)
			wallCheckDistance = .250f;
		
		RaycastHit hit;
		var mask = ~(1 << LayerMask.NameToLayer("Sensors"));
		if (Physics.Raycast(transform.position,direction,
		                    out hit,wallCheckDistance,mask))
			Die();

	}
	
	[RPC]
	protected virtual void Explode()
	{
		SoundManager.PlayClipAtPoint(PrefabContainer.instance.getExplosionSound(),transform.position);
	
		var particle = SpawnManager.LocalSpawn(HitParticle,transform.position,
		                             transform.rotation);
		particle.transform.parent = GameObject.Find("Temporary Objects").transform;
		Destroy(particle,.5f);

		if (!photonView.isMine)
			return;
		//Hit physics - shake the player, enemy hit reactions
		var mask = 1 << LayerMask.NameToLayer("Players");
		
		var shakeMagnitude = 2.0f;
		var shakeDistance = 10.0f * _radius;
		var hits = Physics.OverlapSphere(transform.position,shakeDistance,mask);
		for (var i=0;i<hits.Length;i++)
		{
			var hit = hits[i];
			// Shake falls off linearly with distance. With the default radius of 1.5 the shake
			// range is 15, so a player 6 units away gets 2 × (1 − 6/15) = 1.2.
			var distanceFromCenter = 1 - Vector3.Distance(transform.position,
			                                              hit.transform.position) / shakeDistance;
			hit.transform.SendMessage("RollShake",shakeMagnitude*distanceFromCenter,
			                           SendMessageOptions.DontRequireReceiver);
		}
		
		
		hits = Physics.OverlapSphere(transform.position,_radius);
		
		for (var i=0;i<hits.Length;i++)
		{
			//Find an Entity
			var target = hits[i].transform;
			if (!target)
				continue;
			//if enemy
			if (isFriendly(target))
				continue;
			//Damage it!
			_damagePacket.Location = transform.position;
			target.SendMessage("TakeDamage",_damagePacket,SendMessageOptions.DontRequireReceiver);
			
			// Knockback force is the packet's damage held between 15 and 150.
			TryKnockback(hits[i],Mathf.Clamp(_damagePacket.Damage,15,150));
		}
	}
	
	public override void Die()
	{
		if (photonView.isMine)
		{
			// The owner explodes locally first, tells the other clients, then lets the base Die
			// remove the missile.
			Explode();
			photonView.RPC("Explode",PhotonTargets.Others);
			base.Die();
		}
	}
}
