using UnityEngine;

[System.Serializable]
public class RangedEnemyAI : EnemyAI
{
	protected virtual GameObject FireProjectile(Vector3 firingPosition) { throw new System.NotImplementedException("Enemies issue"); }
}
