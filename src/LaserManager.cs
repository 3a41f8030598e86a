/*
 * A networked projectile: on the owning client it raycasts ahead and moves forward every physics
 * step, sends damage to what it hits, and is destroyed on impact or after flying its range; other
 * clients only show it. The setters configure damage, speed, range and affix chances after
 * spawning, and the drunk and homing setters start repeating steering calls. _targetsHit is shared
 * between CheckCollision and isFriendly, so a pierced target is not damaged twice. Die refunds the
 * consumed RAM to the originator's inventory and removes the object over the network.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LaserManager : Photon.MonoBehaviour
{
	public bool SpawnBulletHoles;
	protected float speed=30;
	/// <summary>
	/// Zero damage keeps FixedUpdate from moving or checking collisions until setDamage supplies a
	/// real packet.
	/// </summary>
	protected DamagePacket _damagePacket=new DamagePacket(0,-1);
	protected float ramConsumed=0;
	protected float _range=200;
	protected float _chanceToPierce=0;
	protected float _drunk=0;
	protected float _knockback=0;
	protected float _seeking=0;
	protected float _chanceToRicochet=0;
	protected float _chanceToColorize=0;
	public GameObject HitParticle;
	public AudioClip InFlightSound;
	protected bool RamBeingUsed = true;
	/// <summary>
	/// Keys are the hit Enemies transforms, or the parent for EnemySecondary colliders, so both
	/// kinds of collider on one enemy count as a single target.
	/// </summary>
	protected Hashtable _targetsHit = new Hashtable();

	protected bool _haveEnabledRenderers;

	public virtual void Awake()
	{
		if(GameStateMachine.instance)
		{
			Transform tempObjects=GameStateMachine.instance.GetTemporaryObjectsCategory();
			if(tempObjects)
				transform.parent=tempObjects;
		}
		// Renderers stay hidden until the projectile is shown by Start on remote clients or by its
		// first moving step on the owner.
		DisableRenderers();
	}
	
	public virtual void DisableRenderers()
	{
		foreach(Renderer r in GetComponentsInChildren(typeof(Renderer),true))
			r.enabled=false;
	}
	
	public virtual void EnableRenderers()
	{
		foreach(Renderer r in GetComponentsInChildren(typeof(Renderer),true))
			r.enabled=true;
	}

	public virtual void Start()
	{
		// Lifetime is scheduled here from the range and speed in place at Start, so later setRange
		// or setSpeed calls do not reschedule it; the defaults give 200/30, about 6.7 seconds.
		if(photonView.isMine)
			WaitThenDie();
		else
			EnableRenderers();
	}

	public virtual void FixedUpdate()
	{
		if(speed==0 || _damagePacket.Damage==0)
			return;
		
		// Only the owner moves and detects hits; remote copies rely on the network to follow the
		// owner.
		if(photonView.isMine)
		{
			//Calculate raycast for collision detection
			CheckCollision();
			
			//move
			transform.position+=transform.forward*speed*Time.fixedDeltaTime;
		
			if(!_haveEnabledRenderers)
			{
				_haveEnabledRenderers=true;
				EnableRenderers();
			}
		}
	}

	protected virtual void CheckCollision()
	{
		Vector3 dir=transform.forward;
		// The ray covers the distance about to be moved this step, for example speed 30 at a 0.02
		// s step gives 0.6, with 0.25 as a minimum so slow shots still detect contact.
		float dist=Mathf.Max(0.25f, speed*Time.fixedDeltaTime);
		RaycastHit hit=new RaycastHit();
		LayerMask layerMask=~(1<<LayerMask.NameToLayer("Sensors")|1<<LayerMask.NameToLayer("EnemySensors"));
		if(Physics.Raycast(transform.position,dir,out hit,dist,layerMask))
		{
			bool friendly=isFriendly(hit.transform); // before the hit marks it as hit
			// Friendly hits take no damage or knockback but still spawn effects and still go
			// through the pierce, ricochet and die choice below.
			if(!friendly)
			{
				if(hit.transform.gameObject.layer==LayerMask.NameToLayer("Enemies"))
					_targetsHit[hit.transform]=true;
				else if(hit.transform.gameObject.layer==LayerMask.NameToLayer("EnemySecondary"))
					_targetsHit[hit.transform.parent]=true;
					
				DealDamage(hit.transform,hit.point);
			}
			
			Quaternion rot;
			bool doLowParticles=PlayerPrefsX.GetBool("Low Particle Mode",false);
			if(!doLowParticles){
				
				rot=Quaternion.LookRotation(hit.normal);
				GameObject impactParticle = (GameObject)Instantiate(HitParticle,hit.point,rot);
				impactParticle.transform.parent=GameObject.Find("Temporary Objects").transform;
				Destroy(impactParticle,0.5f);
			}
			
			if(SpawnBulletHoles && !doLowParticles)
			{
				rot=Quaternion.FromToRotation(Vector3.up,hit.normal);
				GameObject bulletHole=SpawnManager.LocalSpawnPool(PrefabContainer.instance.getBulletHole(),hit.point-(dir*0.01f),rot);
				bulletHole.transform.parent = hit.transform;
			}
			
			if(_knockback>0 && !friendly)
				TryKnockback(hit.collider, _knockback*2);//*2 to account for the fact that this is suddenly impact with velocity, not force. 
			
			if(DoesX(_chanceToColorize))
				hit.transform.SendMessage("RandomizeColorAndRemoveOriginator",SendMessageOptions.DontRequireReceiver);
				
			// Ground is never pierced. The choices are rolled in order: a pierce keeps flying
			// without changing direction, otherwise a ricochet reflects the heading off the
			// surface, otherwise the projectile dies.
			if(hit.transform.gameObject.layer!=LayerMask.NameToLayer("Ground") && DoesX(_chanceToPierce)){
			    return;
			}else if(DoesX(_chanceToRicochet))
				transform.forward=Vector3.Reflect(transform.forward,hit.normal);
			else
		    	Die ();
		}
	}
	
	protected virtual void DealDamage(Transform target, Vector3 hitPoint)
	{
		_damagePacket.Location = hitPoint;
		target.SendMessage("TakeDamage",_damagePacket,SendMessageOptions.DontRequireReceiver);
	}

	public virtual void PlayInFlightSound()
	{
		SoundManager.PlayLoop(audio,InFlightSound);
	}
	
	public virtual void setDamage(DamagePacket value)
	{
		_damagePacket=value;
	}
	
	public virtual void setRamConsumed(float value)
	{
		RamBeingUsed=true;
		ramConsumed=value;
	}
	
	public virtual void setRange(float value)
	{
		_range=value;
	}
	
	public virtual void setSpeed(float value)
	{
		speed=value;
	}
	
	public virtual void setChanceToPierce(float value)
	{
		_chanceToPierce=value;
	}
	
	public virtual void setChanceToRicochet(float value)
	{
		_chanceToRicochet=value;
	}
	
	public virtual void setChanceToColorize(float value)
	{
		_chanceToColorize=value;
	}
	
	public virtual void setKnockback(float value)
	{
		_knockback=value;
	}
	
	public virtual void setDrunk(float value)
	{
		_drunk=value;
		// Cancelling first keeps repeated calls from stacking several repeating invokes.
		CancelInvoke("Drunkify");
		if(_drunk>0)
			InvokeRepeating("Drunkify",0.2f,0.2f);
	}
	
	public virtual void setHoming(float value)
	{
		_seeking=value;
		CancelInvoke("HomeIn");
		if(_seeking>0)
			InvokeRepeating("HomeIn",0.2f,0.2f);
	}
	
	protected virtual bool DoesX(float affix)
	{
		// Affix values are percentages: 25 becomes 0.25, so roughly one roll in four succeeds;
		// zero or negative values never succeed.
		float doesX=affix/100;
		
		if(UnityEngine.Random.value<doesX)
			return true;
		return false;
	}

	protected virtual void Drunkify()
	{
		if(_drunk>0)
		{
			// The wobble grows with the affix and is capped at 15 degrees per axis; drunk 20 gives
			// up to 6 degrees every 0.2 seconds, and 50 or more reaches the cap.
			float rotationMax=Mathf.Min(15, _drunk*0.3f);
			transform.Rotate(Random.Range (-rotationMax,rotationMax),Random.Range (-rotationMax,rotationMax),0);
		}
	}
	
	protected virtual void HomeIn()
	{
		Transform target=null;
		float minDistSquared=Mathf.Infinity;
		GameObject enemies=GameObject.Find("Enemies");
		foreach(Collider c in enemies.GetComponentsInChildren(typeof(Collider)))
		{
			if(isFriendly(c.transform))
				continue;
				
			Vector3 directionTo=c.bounds.center - transform.position;
			float dot=Vector3.Dot(directionTo.normalized,transform.forward);
			// A dot of 0.85 limits candidates to a cone of about 32 degrees around the current
			// heading; the nearest remaining collider by squared distance wins.
			if(dot < 0.85f)
				continue;
			float distSquared=directionTo.sqrMagnitude;
			if(distSquared < minDistSquared)
			{
				target=c.transform;
				minDistSquared=distSquared;
			}
		}
		if(target)
		{
			Quaternion targetRot=Quaternion.LookRotation(target.collider.bounds.center - transform.position);
			// Turns at most 0.05 degrees per point of seeking each tick, so seeking 40 turns up to
			// 2 degrees every 0.2 seconds.
			transform.rotation=Quaternion.RotateTowards(transform.rotation,targetRot,0.05f*_seeking);
		}
	}

	protected virtual void TryKnockback(Collider other, object knockbackForce)
	{
		if(!other || !other.transform)
			return;
		
		Transform playerTransform=PhotonViewHelper.GetTransform(_damagePacket.Originator);
		if(!playerTransform)
			return;
			
		// The push points away from the originator with a fixed upward tilt: a flat direction
		// (1,0,0) becomes (1,0.5,0), normalized to about (0.89,0.45,0).
		Vector3 pushDir=other.transform.position-playerTransform.position;
		pushDir.Normalize();
		pushDir+=new Vector3(0,.5f,0);
		pushDir.Normalize();
		other.transform.SendMessage("AddImpact",new ImpactPacket(pushDir,(float)knockbackForce,_damagePacket.Originator),SendMessageOptions.DontRequireReceiver);
	}

	//Any collider in the scene
	protected virtual bool isFriendly(Transform other)
	{
		// Friendly means already hit by this shot, the originator or its direct children, an enemy
		// or effect whose originator is the same player, or another player when the originator is
		// a player.
		if(other)
		{
			//This laser hit a target, and so since it can hit multiple targets, it won't hit it again
			if(other.gameObject.layer==LayerMask.NameToLayer("Enemies"))
			{
				if(_targetsHit.ContainsKey(other))
					return true;
			}
			else if(other.gameObject.layer==LayerMask.NameToLayer("EnemySecondary") && _targetsHit.ContainsKey(other.parent))
				return true;
		
			//We're colliding with either the player or an effect
			Transform playerTransform=PhotonViewHelper.GetTransform(_damagePacket.Originator);
			if(playerTransform)
			{
				//Tests
				if(other==playerTransform)
					return true;
				if(other.parent==playerTransform)
					return true;
			
				Transform otherPlayer=null;
				if(other.CompareTag("Enemy"))
				{
					EnemyAI eAI=(EnemyAI)other.GetComponent(typeof(EnemyAI));
					if(!eAI)
						eAI=(EnemyAI)other.parent.GetComponent(typeof(EnemyAI));
					otherPlayer=eAI.GetOriginator();
				}
				else if(other.CompareTag("Effect"))
				{
					Effect e=(Effect)other.GetComponent(typeof(Effect));
					if(!e)
						e=(Effect)other.parent.GetComponent(typeof(Effect));
					otherPlayer=e.GetOriginator();
				}
				else if(other.CompareTag("Player") && playerTransform.CompareTag("Player"))
					return true;
					
				if(playerTransform==otherPlayer)
					return true;
			}
		}
		return false;
	}
	
	public virtual void WaitThenDie()
	{
		if(!photonView.isMine)
			return;
		
		Invoke("Die",_range/speed);
	}

	public virtual void Die()
	{
		if(!photonView.isMine)
			return;
		
		Transform t=PhotonViewHelper.GetTransform(_damagePacket.Originator);
		// RamBeingUsed is cleared before refunding, so the RAM is returned once even if Die runs
		// again.
		if(RamBeingUsed && t)
		{
			RamBeingUsed=false;
			InventoryControl inv=(InventoryControl)t.GetComponent(typeof(InventoryControl));
			if(inv)
				inv.AddRAM(ramConsumed);
		}
		PhotonNetwork.Destroy(gameObject);
	}
}
