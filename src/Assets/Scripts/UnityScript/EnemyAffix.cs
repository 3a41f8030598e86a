using UnityEngine;

[System.Serializable]
public class EnemyAffix : Photon.MonoBehaviour
{
	public EnemyAI Enemy;

	public virtual void Awake() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void Setup() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void CheckShield() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void OnDrawGizmos() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual void Die() { throw new System.NotImplementedException("Enemies issue"); }
	public virtual string GetDescription() { throw new System.NotImplementedException("Enemies issue"); }
}
