using UnityEngine;

[System.Serializable]
public class EnemyAI : Photon.MonoBehaviour
{
	public enum EnemyState
	{
		Idle,
		Aggroed,
		Dying
	}

	public int maxHealth;
	public int currentHealth;
	protected int _intendedHealth;
	public int damage;
	protected float _attackRange;
	protected float _moveSpeed;
	protected float _turningRadius;
	protected float _attackSpeed;
	protected float _maxSensorRadius;
	protected int _accuracy;
	protected PayloadIndex _projectile;
	protected int _xp;
	public bool IsGrounded;
	public Transform target;
	public Transform Originator;
	public Transform whoHitMe;
	public EnemyState state;

	public virtual void Awake() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void Start() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual float GetHeight() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual bool UpdateGrounded() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void SetState(EnemyState newState) { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void SetMaxHealth(int value) { throw new System.NotImplementedException("Enemies issue"); }
	protected virtual void SetupDamage(int lootLevel) { throw new System.NotImplementedException("Enemies issue"); }
	protected virtual bool TryAttack() { throw new System.NotImplementedException("Enemies issue"); }
	protected virtual bool TryTarget(Collider other) { throw new System.NotImplementedException("Enemies issue"); }
	protected virtual void Shatter(Vector3 hitLocation) { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void Die() { throw new System.NotImplementedException("Enemies issue"); }

	public void CheckSensor() { throw new System.NotImplementedException("Enemies issue"); }
	public Vector3 GetCenter() { throw new System.NotImplementedException("Enemies issue"); }
	public float GetHalfHeight() { throw new System.NotImplementedException("Enemies issue"); }
	public Color GetColor() { throw new System.NotImplementedException("Enemies issue"); }
	public string GetName() { throw new System.NotImplementedException("Enemies issue"); }
	public int GetCurrentHealth() { throw new System.NotImplementedException("Enemies issue"); }
	public int GetMaxHealth() { throw new System.NotImplementedException("Enemies issue"); }
	public bool GetFriendly() { throw new System.NotImplementedException("Enemies issue"); }
	public bool isFriendly(Transform other) { throw new System.NotImplementedException("Enemies issue"); }
	public EnemyState GetState() { throw new System.NotImplementedException("Enemies issue"); }
	public DamagePacket GetDamage() { throw new System.NotImplementedException("Enemies issue"); }
	public Transform GetOriginator() { throw new System.NotImplementedException("Enemies issue"); }
	public void UpdatePath() { throw new System.NotImplementedException("Enemies issue"); }
	public void Teleport(Vector3 position) { throw new System.NotImplementedException("Enemies issue"); }
	public void ClimbThis(Transform climbable) { throw new System.NotImplementedException("Enemies issue"); }
	public void AddImpact(ImpactPacket impact) { throw new System.NotImplementedException("Enemies issue"); }
	public void TakeDamageActual(DamagePacket packet) { throw new System.NotImplementedException("Enemies issue"); }
}
