/*
 * A continuous beam built on the projectile class: it never moves on its own, because FixedUpdate
 * is empty and Start only shows it without scheduling a timed death. setLasgun starts everything:
 * RAM checks each second, sound, camera sway, and collision checks at the gun's tick rate. Each
 * check re-aims from the parent toward the crosshair hit, stretches the beam's z scale to the hit
 * distance, and damages non-friendly targets with the gun's current damage packet. Die cancels the
 * repeating calls, returns held RAM, and destroys the beam over the network.
 */
using UnityEngine;

[System.Serializable]
public class LasgunLaser : LaserManager
{
	protected Lasgun _lasgun;
	protected Transform Quad;
	protected float _scaleWobble=0.15f;
	protected int _consumedRam=0;
	protected Transform _lastSparkTarget;
	protected float _lastSparkTime;
	private Transform _player;
	private InventoryControl _inventory;

	public override void Start()
	{
		EnableRenderers();
		Quad=transform.FindChild("Quad");
	}

	protected virtual void AimAtTarget()
	{
		if(speed==0 || _lasgun==null || !photonView.isMine)
			return;
		
		// The beam starts from the parent each tick and turns to where the screen centre ray
		// lands; on a miss it keeps its previous heading.
		transform.position=transform.parent.position;
		
		//Point at center of crosshair
		LayerMask layerMask=~(1<<LayerMask.NameToLayer("Sensors")|1<<LayerMask.NameToLayer("EnemySensors")|1<<LayerMask.NameToLayer("Players"));
		Ray ray=Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f,0));
		RaycastHit hit=new RaycastHit();
		if(Physics.Raycast(ray,out hit, 1000, layerMask))
			transform.LookAt(hit.point);
	}
	
	public override void FixedUpdate()
	{
	}
	
	protected virtual void CheckLasgunCollision()
	{
		AimAtTarget();
		
		//Calculate raycast for collision detection
		Vector3 dir=transform.forward;
		float dist=_range;
		LayerMask layerMask=~(1<<LayerMask.NameToLayer("Sensors")|1<<LayerMask.NameToLayer("EnemySensors")|1<<LayerMask.NameToLayer("Players"));
		RaycastHit hit=new RaycastHit();
		
		//Randomly wobble it
		float scale=1+_scaleWobble+Mathf.PerlinNoise(Time.time*4,0)*(-2*_scaleWobble);
		
		if(Physics.Raycast(transform.position,dir,out hit,dist,layerMask))
		{
			transform.localScale=new Vector3(scale,scale,hit.distance);

			// Hits are never added to _targetsHit here, so the same target takes damage on every
			// tick the beam stays on it.
			if(!isFriendly(hit.transform))
				DealDamage(hit.transform,hit.point);

			Quaternion rot=Quaternion.FromToRotation(Vector3.up,hit.normal);
			bool doLowParticles=PlayerPrefsX.GetBool("Low Particle Mode",false);
			if(SpawnBulletHoles && !doLowParticles)
			{
				GameObject bulletHole=SpawnManager.LocalSpawnPool(PrefabContainer.instance.getBulletHole(),hit.point-(dir*0.01f),rot);
				bulletHole.transform.parent = hit.transform;
				bulletHole.transform.FindChild("Quad").renderer.material.SetColor("_TintColor",new Color(0.87f,0.38f,0.15f));
			}
			
			//Just in case we hit different things too fast, spawn a spark each new target we hit, and one per 0.2 sec if on the same target
			if(hit.transform != _lastSparkTarget || (Time.time-_lastSparkTime)>0.2f)
			{
				rot=Quaternion.LookRotation(hit.normal);
				GameObject impactParticle = (GameObject)Instantiate(HitParticle,hit.point,rot);
				impactParticle.transform.parent=GameObject.Find("Temporary Objects").transform;
				Destroy(impactParticle,0.5f);
				_lastSparkTarget=hit.transform;
				_lastSparkTime=Time.time;
			}
			
			if(Quad)
			{
				Quad.active=true;
				// The quad spins by 45 times the gun cooldown degrees per tick and is hidden
				// whenever the ray misses.
				Quad.Rotate(new Vector3(0,0,45 * _lasgun.getCooldown()));
			}
			
			if(_knockback>0)
				TryKnockback(hit.collider, _knockback*0.05f);
		}else
		{
			transform.localScale=new Vector3(scale,scale,_range);
			if(Quad)
				Quad.active=false;
		}
	}
	
	protected override void DealDamage(Transform target, Vector3 hitPoint)
	{
		DamagePacket dp=_lasgun.getDamageFinal();
		dp.Location=hitPoint;
		target.SendMessage("TakeDamage",dp,SendMessageOptions.DontRequireReceiver);
	}
	
	private bool ConsumeRamOverTime()
	{
		if(!_player || !_inventory)
			return false;
		
		//because the ram was instantly removed the first time, replace it 
		if(_consumedRam > 0)
		{
			_inventory.AddRAM(_consumedRam);
			_consumedRam=0;
		}
			
		int toBeConsumedRam=_lasgun.getRamConsumed();
		// The previous tick's amount has just been returned, so the net change is the difference
		// between the new cost and the old one; with a steady cost of 5 the inventory only has to
		// keep covering 5.
		if(!_inventory.SubRAM(toBeConsumedRam))
		{
			// _consumedRam is already zero here, so the Die call returns nothing twice.
			_lasgun.Deactivate();
			Die();
			return false;
		}
		else
		{
			_consumedRam=toBeConsumedRam;
			return true;
		}
	}
	
	private void Sway()
	{
		CameraShakeManager.instance.AddSway(3);
	}
	
	public override void Die()
	{
		CancelInvoke("CheckLasgunCollision");
		CancelInvoke("PlayInFlightSound");
		
		CancelInvoke("ConsumeRamOverTime");
		if(!_player || !_inventory)
		{
			//If we get destroyed by a gun Deactivate(). Cancels ConsumeRamOverTime, leaving us without this. So, this calculates regardless of gun availability. 
			_player=PhotonViewHelper.GetTransform(_lasgun.getDamageFinal().Originator);
			_inventory=(InventoryControl)_player.GetComponent(typeof(InventoryControl));
		}
		if(_consumedRam > 0)
			_inventory.AddRAM(_consumedRam);
		PhotonNetwork.Destroy(gameObject);
	}

	public override void PlayInFlightSound()
	{
		SoundManager.Play(audio,InFlightSound,Random.Range(0.2f, 0.5f));
	}
	
	public virtual void setLasgun(Lasgun gun)
	{
		_lasgun=gun;
		_player=PhotonViewHelper.GetTransform(_lasgun.getDamageFinal().Originator);
		_inventory=(InventoryControl)_player.GetComponent(typeof(InventoryControl));
		_consumedRam=_lasgun.getRamConsumed();
		
		// The first RAM check waits one second because _consumedRam already holds this first
		// amount.
		InvokeRepeating("ConsumeRamOverTime",1,1);
		
		InvokeRepeating("PlayInFlightSound",0,0.15f);
		
		float tickRate=_lasgun.getTickRate();
		CheckLasgunCollision();
		// One check runs at once so the beam is placed and does damage on the first frame, before
		// the repeating checks begin.
		InvokeRepeating("CheckLasgunCollision",tickRate,tickRate);
		Sway();
		InvokeRepeating("Sway",0.25f,0.25f);
	}
}
