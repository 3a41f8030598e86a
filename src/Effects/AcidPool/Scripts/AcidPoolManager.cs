using UnityEngine;

[System.Serializable]
public class AcidPoolManager : Effect {
	
	Transform Quad;
	
	public virtual void Awake()
	{
		Quad = transform.FindChild("Quad");
	
		_damage = new DamagePacket(5, -1, false);

		_cooldown = .5f;
		_duration = 8;
		
		_radius = 4.23f;
		
		// A scene object named "Temporary Objects" must exist, or this line throws.
		transform.parent = GameObject.Find ("Temporary Objects").transform;
	}
	
	protected virtual void TryDamage()
	{
		// Only the owning client runs the overlap and sends damage, so each target is hit once per
		// tick rather than once per client.
		if (!photonView.isMine) return; // I don't trust the network sensors to work on private worlds currently, so this work is done by the master
		
		// The sphere takes every layer. Filtering is left to isFriendly and to whether a collider
		// has a TakeDamage receiver.
		Collider[] colliders = Physics.OverlapSphere(transform.position, _radius); // Check what's in our radius.
		for (int i = 0; i < colliders.Length; i++) {
			Transform parent = colliders[i].transform;
			
			// Quit now if we shouldn't hit this one.
			if (isFriendly(parent)) {
				continue;
			}		
			
			// One packet is shared by every target hit this tick. Its location is always the pool
			// centre.
			_damage.Location = transform.position;
			parent.SendMessage ("TakeDamage", _damage, SendMessageOptions.DontRequireReceiver); // This will try to call takeDamage on things we hit.
		}
	}
	
	public virtual void SetColor(Color value)
	{
		_color = value;
		// Reading renderer.material gives this pool its own material copy, so the tint does not
		// spread to other pools.
		Quad.renderer.material.SetColor("_TintColor", _color);
	}
	
	// This effect was fired by an enemy. We'll need to adjust our damage and color to match him.
	protected override void Setup()
	{
		if (!Enemy) { // No Enemy means there won't be damage to calc from, so just die now.
			PhotonNetwork.Destroy(gameObject); // Destroying photon objects from non-master clients just results in an error.
			return;
		}
		
		EnemyAI enemy = Enemy.GetComponent(typeof(EnemyAI)) as EnemyAI;
		if (!enemy) {
			Debug.Log ("Error: No enemyAI!");
			return;
		}
		
		_damage = enemy.GetDamage();
		// Scales to 30% with a floor of 1. For example, enemy damage 10 gives 3, and damage 2
		// gives 0.6, which is raised to 1.
		_damage.Damage = Mathf.Max(1, _damage.Damage * .3f); // 30% baby
		Originator = enemy.GetOriginator();
		
		SetColor(enemy.GetColor());
		
		// Start the corountines now that it's time.
		InvokeRepeating("TryDamage", .5f, _cooldown);
		StartCoroutine(WaitThenDie());
	}
	
	public override string Description()
	{
		return "Acid Pool";
	}
}
