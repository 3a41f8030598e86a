using UnityEngine;

[System.Serializable]
public class RangedEnemyAI : EnemyAI
{
	public RangedEnemyAI()
	{
		_attackRange = 15f;
		_attackSpeed = 1.5f;
		_maxSensorRadius = 25f;
		_projectile = PayloadIndex.Laser;
	}

	public override void Attack()
	{
		if (target && !_dead)
			FireProjectile(GetCenter());
	}

	// Its payload, aimed at the target's middle and spread by its accuracy, carrying its damage.
	protected virtual GameObject FireProjectile(Vector3 firingPosition)
	{
		float spread = (100 - _accuracy) * 0.225f;
		Vector3 aim = (target.collider ? target.collider.bounds.center : target.position) - firingPosition;
		Quaternion heading = Quaternion.LookRotation(aim) * Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
		GameObject projectile = SpawnManager.NetworkSpawnScene(PrefabContainer.instance.getPayload(_projectile), firingPosition, heading);
		projectile.transform.parent = GameObject.Find("Temporary Objects").transform;
		projectile.SendMessage("setRange", _attackRange * 1.5f, SendMessageOptions.DontRequireReceiver);
		projectile.SendMessage("setDamage", GetDamage(), SendMessageOptions.DontRequireReceiver);
		return projectile;
	}
}
