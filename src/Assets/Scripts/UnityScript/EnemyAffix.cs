using UnityEngine;

// An affix rides on an enemy as its child; the enemy sets it up once its health is known (EnemyAI.Start).
[System.Serializable]
public class EnemyAffix : Photon.MonoBehaviour
{
    public EnemyAI Enemy;

    public virtual void Awake() { }

    public virtual void Setup()
    {
        if (!Enemy && transform.parent)
            Enemy = (EnemyAI)transform.parent.GetComponent(typeof(EnemyAI));
    }

    public virtual void CheckShield() { }
    public virtual void OnDrawGizmos() { }

    public virtual void Die()
    {
        CancelInvoke("CheckShield");
        Destroy(gameObject);
    }

    public virtual string GetDescription() { return string.Empty; }
}
