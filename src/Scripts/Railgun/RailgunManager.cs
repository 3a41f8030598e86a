/*
 * Instant-hit railgun beam built on LaserManager. On Start it stretches to its range, lets the
 * owner run one raycast that strikes everything along the line, and schedules its own removal
 * after 0.2 seconds. Each physics step fades the two capsule renderers over that lifetime.
 * Owner-only Die returns reserved RAM to the originator's inventory, if found, before destroying
 * the object across the network. Drunken aim and homing are disabled.
 */
using UnityEngine;

[System.Serializable]
public class RailgunManager : LaserManager 
{
	private float _startTime; //Purely visual component.
	private float _lifeTime; //How long it lasts.
	
	private Renderer renderer1;
	private Renderer renderer2;

	public RailgunManager()
	{
		_lifeTime = .2f;
	}
	
	public override void Start()
	{
		base.Start();
		
		transform.localScale = new Vector3(1,1,_range);
		
		if (photonView.isMine)
			CheckCollision();
			
		_startTime = Time.time;
		WaitThenDie();
	
		renderer1 = transform.FindChild("Capsule1").renderer;
		renderer2 = transform.FindChild("Capsule2").renderer;
		EnableRenderers();
	}
	
	/// <summary>
	/// Fade runs from 1 at spawn to 0 at 0.2 s, for example 0.5 at 0.1 s. The base physics step is
	/// not run here.
	/// </summary>
	public override void FixedUpdate()
	{
	
		//Do the fade effect.
		SetFadeLevel((_lifeTime - (Time.time - _startTime)) / _lifeTime);
	}
	
	//Hit nearest entity in the player's sights.
	protected override void CheckCollision()
	{
		var direction = transform.forward;
		var mask = ~((1 << LayerMask.NameToLayer("Sensors")) | (1 <<
				                      LayerMask.NameToLayer("EnemySensors")));
		// Every hit along the ray is processed, so the beam passes through all targets within
		// range rather than stopping at the first.
		RaycastHit[] hits = Physics.RaycastAll(transform.position,direction,_range,mask);
		
		for (var i=0;i<hits.Length;i++)
		{
			var hit = hits[i];
			
			if (!isFriendly(hit.transform))
			{
				// Enemies are keyed by their own transform and secondary enemy colliders by their
				// parent, so several colliders on one enemy count once. Seven distinct entries
				// earn the achievement.
				if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Enemies"))
				{
					_targetsHit[hit.transform] = true;
				}
				else if (hit.transform.gameObject.layer == LayerMask.NameToLayer("EnemySecondary"))
				{
					_targetsHit[hit.transform.parent] = true;
				}
					
				if (_targetsHit.Count >= 7)
					AchievementManager.instance.Achieve(AchievementIndex.Punchthrough);
			
				DealDamage(hit.transform,hit.point);
			}

			//visual flare
			var rotation = Quaternion.FromToRotation(Vector3.up,hit.normal);
			
			var particle = Instantiate(HitParticle,hit.point,
			                                 rotation) as GameObject;
			particle.transform.parent = GameObject.Find("Temporary Objects").transform;
			Destroy(particle,.5f);
			
			if (SpawnBulletHoles)
			{
				// The hole is placed 0.01 back along the beam from the hit point and parented to
				// the struck object so it moves with it.
				var bulletHole = Instantiate(PrefabContainer.instance.getBulletHole(),
				                             hit.point-direction*.01f,
				                             rotation) as GameObject;
				bulletHole.transform.parent = hit.transform;
			}
			
			if (_knockback > 0)
			{
				TryKnockback(hit.collider,_knockback);
			}
	    }
	}
	
	public virtual void WaitThenDie()
	{
		if (!photonView.isMine)
			return;
		Invoke("Die",_lifeTime);
	}
	
	public override void Die()
	{
		if (!photonView.isMine)
			return;
		
		// RAM is handed back once, and only when the damage has a known originator.
		if (RamBeingUsed && _damagePacket.Originator != -1)
		{
			RamBeingUsed = false;
			var inventory = PhotonViewHelper.GetComponentOnViewID(_damagePacket.Originator,typeof(InventoryControl)) as InventoryControl;
			if (inventory)
				inventory.AddRAM(ramConsumed);
		}
		
		PhotonNetwork.Destroy(gameObject);
	}
	
	public virtual void SetFadeLevel(float fade)
	{
		var color = renderer1.material.GetColor("_TintColor");
		color.a = fade;
		renderer1.material.SetColor("_TintColor",color);
		var color2 = renderer2.material.color;
		color2.a = fade;
		renderer2.material.color = color2;
	}
	
	//don't drunkify
	protected override void Drunkify(){	}
	
	//don't target homing
	protected override void HomeIn(){ }
}
