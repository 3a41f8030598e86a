using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MineManager : Effect
{
	
	protected float _triggerRadius = 1.5f;
		
	protected float _explosionRadius = 5;
	
	protected bool _isCrit;

	// Timing and trigger behavior
	protected float _armTime;

	protected bool _haveExploded = false;
	protected bool _haveSetup = false;
	protected bool _ramBeingUsed = false;
	
	// Visuals
	protected Transform Cube;
	protected Transform Sphere;
	
	// Animation effects for the fields not attached to the Effect Prefab.
	public GameObject ExplosionParticle;
	
	// Instance methods
	public virtual void Awake () {
		Cube = transform.FindChild("Cube");
		Sphere = transform.FindChild("Sphere");
		Sphere.active = false;
		
		SetTriggerRadius(_triggerRadius); // Set up our quad to look good at this radius
		
		// Until here _armTime holds a delay in seconds. Adding Time.time turns it into the moment
		// of arming. For example, a delay of 2 at time 10 arms at 12.
		_armTime += Time.time; // Don't start checking for sensors yet!
		
		if (GameStateMachine.instance) {
			Transform tempObjects = GameStateMachine.instance.GetTemporaryObjectsCategory();
			if (tempObjects) transform.parent = tempObjects;
		}
	}
	
	public override void Start () {
		if (Cube) Cube.renderer.material.color = _color;
		
		if (photonView.isMine) {
			StartCoroutine(WaitThenExplode());
			// Only the owner polls, every 0.25 s, so only the owner's physics decides triggering.
			InvokeRepeating("CheckTrigger", .25f, .25f);
		}
	}
	
	public virtual void FixedUpdate()
	{
		UpdateSphere();
	}
	
	public virtual void CheckTrigger() {
		if (!photonView.isMine) return;
		if (Time.time < _armTime) return;
		
		// Only enemies and players can set the mine off. Explode itself hits every layer.
		int layerMask = (1 << LayerMask.NameToLayer("Enemies")) |
			(1 << LayerMask.NameToLayer("EnemySecondary")) |
				(1 << LayerMask.NameToLayer("Players"));
		Collider[] overlap = Physics.OverlapSphere(transform.position, _triggerRadius, layerMask);
		
		// Explode if we find something appropriate.
		for (int i = 0; i < overlap.Length; i++) {
			// The first non-friendly collider in range triggers the blast. One is enough.
			if (isFriendly(overlap[i].transform))
				continue;
		
			Explode ();
			break;
		}
	}
	
	protected virtual IEnumerator WaitThenExplode()
    {	
   		yield return new WaitForSeconds(_duration);
   		Explode ();
    }
	
	public virtual void SetTriggerRadius(float radius)
	{
		_triggerRadius = radius;
	}

	// Hit by a creature's attack.  Explode immediately.
	public override void TakeDamage(DamagePacket packet) {
		// Zero or negative damage never sets the mine off.
		if (packet.Damage <= 0) {
			// do nothing. we don't like healing
			return;
		}
		
		// We don't blow up the minute we fly through the air, heh.
		if (Originator && Originator == PhotonViewHelper.GetTransform(packet.Originator))
			return;
		
		// Non-owners forward only the attacker's ID to the master, which repeats the originator
		// check.
		if (photonView.isMine) Explode();
		else photonView.RPC ("TakeDamageNetwork", PhotonTargets.MasterClient, packet.Originator);
	}
	
	[RPC]
	private void TakeDamageNetwork (int damageOriginator) {
		if (!photonView.isMine) return;
		
		// We don't blow up the minute we fly through the air, heh.
		if (Originator && Originator == PhotonViewHelper.GetTransform(damageOriginator))
			return;
		
		Explode();
	}

	// Called after instantiation with stat info.
	public virtual void SetupMine(DamagePacket damage, Color col, float duration, int ram)
	{
		_haveSetup = true;
		
		_damage = damage;
		_color = col;
		_duration = duration;
		
		// A packet Owner other than -1 takes precedence over Originator for credit and refund.
		int originator = _damage.Originator;
		if (_damage.Owner != -1)
			originator = _damage.Owner;
		
		Originator = PhotonViewHelper.GetTransform(originator); // Who set this up?
		
		_ramConsumed = ram;
		// Die refunds only when this flag is set, so a mine placed for zero RAM refunds nothing.
		if (ram > 0) _ramBeingUsed = true;
		
		StartCoroutine(WaitThenExplode()); // Now that we have a duration, sleep and then pop
		
		// Remote copies learn only the originator and colour. Damage and duration stay with the
		// owner.
		if (photonView.isMine) photonView.RPC("SetupMineNetwork", PhotonTargets.Others, 
			new object[] 
			{
				originator,
				col,
			});
	}
	
	[RPC]
	private void SetupMineNetwork (int orig, Color col) {
		_haveSetup = true;
		
		Originator =PhotonViewHelper.GetTransform(orig); // Who set this up?
		
		_color = col;
		
		if (Cube) Cube.renderer.material.color = _color;
	}
	
	protected virtual void UpdateSphere()
	{
		if (Time.time < _armTime) return;
		
		// Turn on when it's armed
		if (!Sphere.active) Sphere.active = true;
		
		// Now update sphere
		Vector2 offset = Sphere.renderer.material.mainTextureScale;
		
		// Tiling grows 0.1 per fixed step and wraps to 0.2 once it passes 5, about every 49 steps.
		offset.x += 0.1f;
		offset.y += 0.1f;
		
		if (offset.x > 5) offset.x = 0.2f;
		if (offset.y > 5) offset.y = 0.2f;

		Sphere.renderer.material.mainTextureScale = offset;
	}
	
	public virtual void Explode()
	{
		// Explode can be reached from the timer, the trigger poll and damage. This flag makes it
		// run once.
		if (_haveExploded || !photonView.isMine) return;
		_haveExploded = true;
		
		// Do effect on collisions within the radius
		Collider[] overlap = Physics.OverlapSphere(transform.position, _explosionRadius);
		
		int aoeCount = 0;
		for (int i = 0; i < overlap.Length; i++) {
			// Knockback comes before the friendly check, so friendly objects in range are pushed
			// too.
			TryKnockback(overlap[i]);
			
			if (isFriendly(overlap[i].transform))
				continue;
			
			_damage.Location = transform.position;
			overlap[i].transform.SendMessage ("TakeDamage", _damage, SendMessageOptions.DontRequireReceiver);
			
			// This counts colliders, not units. Ten or more earns the achievement.
			aoeCount++;
		}
		
		if (aoeCount >= 10) AchievementManager.instance.Achieve(AchievementIndex.Boosh);
		
		ExplodeFluff ();
		
		// Local effects play first, then other clients are told, and only then is the object
		// destroyed.
		photonView.RPC ("ExplodeFluff", PhotonTargets.Others);
		Die ();
	}
	
	[RPC]
	private void ExplodeFluff () {
		// Crappy particle effect
		GameObject copy = Instantiate(ExplosionParticle, transform.position, Quaternion.identity) as GameObject;
		copy.transform.parent = GameObject.Find ("Temporary Objects").transform;
		Destroy (copy, 0.5f); // No perminately spinning remnants when this dies, thanks.
		
		// Audiance
		SoundManager.PlayClipAtPoint(PrefabContainer.instance.getExplosionSound(), transform.position);
		SoundManager.PlayClipAtPoint(PrefabContainer.instance.getClickSound(), transform.position);
		
		int layerMask = 1 << LayerMask.NameToLayer("Players");
		
		// Camera shake reaches three times the blast radius, 15 units by default.
		Collider[] players = Physics.OverlapSphere(transform.position, _explosionRadius * 3, layerMask);
		for (int i = 0; i < players.Length; ++i)
			players[i].transform.SendMessage("RollShake", 5, SendMessageOptions.DontRequireReceiver);
	}
		
	public override void Die()
	{	
		if (_ramBeingUsed) { // Return any RAM left unused
			InventoryControl controller = Originator ? Originator.GetComponent(typeof(InventoryControl)) as InventoryControl : null;
			if (controller) controller.AddRAM(_ramConsumed);
			// Clearing the flag keeps a second Die call from refunding twice.
			_ramBeingUsed = false;
		}
		
		PhotonNetwork.Destroy(gameObject); // Destroying photon objects from non-master clients just results in an error.		
	}

	protected virtual void TryKnockback(Collider other)
	{
		Vector3 direction = other.transform.position - transform.position;
		direction.Normalize();
		// The push is tilted upward. A flat (1,0,0) becomes about (0.89,0.45,0), roughly 27° up. A
		// zero offset normalises to zero and ends straight up.
		direction = direction + new Vector3(0, .5f, 0);
		direction.Normalize();
		
		other.SendMessage ("AddImpact", 
			new ImpactPacket (direction, 
			50, 
			PhotonViewHelper.GetViewID(Originator)), 
			SendMessageOptions.DontRequireReceiver);
	}
	
	// Used by external display boards for information that a particular effect lends itself to.  For instance, damage per tick of a lightning storm.
	public override string Description() {
		return "Proximity Mine";
	}
	
	// Display graphics in the scene view.
	public virtual void OnDrawGizmos ()
	{
		if (DrawGizmos) Gizmos.DrawSphere (transform.position, _triggerRadius);
	}
}
