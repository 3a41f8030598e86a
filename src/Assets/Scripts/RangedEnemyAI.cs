/*
 * A ranged enemy holds its attack while a wall blocks the line to its target, and each attack
 * spawns its payload prefab aimed at the target, scattered by accuracy, with range and damage set.
 */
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

    // In range but out of sight (behind a wall, the roof's edge), it walks on when it could fire.
    protected override bool TryAttack()
    {
        // The sight ray is cast only when a target exists, the next attack time has come and the
        // target lies within range; in every other case the base class decides.
        if (target && Time.time >= _nextAttackTime && Vector3.Distance(target.position, GetCenter()) <= _attackRange && !InSight())
            return false;
        return base.TryAttack();
    }

    protected bool InSight()
    {
        Vector3 from = GetCenter(), to = target.collider ? target.collider.bounds.center : target.position;
        // Skips the enemy, sensor and projectile layers, so only walls and the like, or the target
        // itself, can stop the ray.
        int mask = ~(1 << LayerMask.NameToLayer("Enemies") | 1 << LayerMask.NameToLayer("EnemySecondary") | 1 << LayerMask.NameToLayer("Sensors") | 1 << LayerMask.NameToLayer("Projectiles"));
        RaycastHit hit;
        return !Physics.Raycast(from, to - from, out hit, Vector3.Distance(from, to), mask) || hit.transform == target;
    }

    public override void Attack()
    {
        if (target && !_dead)
            FireProjectile(GetCenter());
    }

    // Its payload, aimed at the target's middle and spread by its accuracy, carrying its damage.
    protected virtual GameObject FireProjectile(Vector3 firingPosition)
    {
        // This is the spread in degrees each way: accuracy 60 gives 40 × 0.225 = 9, and accuracy
        // 100 gives none.
        float spread = (100 - _accuracy) * 0.225f;
        Vector3 aim = (target.collider ? target.collider.bounds.center : target.position) - firingPosition;
        Quaternion heading = Quaternion.LookRotation(aim) * Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0);
        GameObject projectile = SpawnManager.NetworkSpawnScene(PrefabContainer.instance.getPayload(_projectile), firingPosition, heading);
        projectile.transform.parent = GameObject.Find("Temporary Objects").transform;
        // The projectile's range is 1.5 times the attack range, which is 22.5 with the default of
        // 15.
        projectile.SendMessage("setRange", _attackRange * 1.5f, SendMessageOptions.DontRequireReceiver);
        projectile.SendMessage("setDamage", GetDamage(), SendMessageOptions.DontRequireReceiver);
        return projectile;
    }
}
