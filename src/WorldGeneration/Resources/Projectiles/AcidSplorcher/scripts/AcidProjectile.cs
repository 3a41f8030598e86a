/*
 * Tints this projectile with its originator enemy's colour once, on the first Update after
 * SetOriginator supplies a transform.
 */
using UnityEngine; 

[System.Serializable]
public class AcidProjectile : MonoBehaviour
{
	private Transform Originator;
	private bool _haventSetColor = true;
	
	public virtual void Update()
	{
		if (_haventSetColor && Originator)
		{
			renderer.material.SetColor("_TintColor", (Originator.GetComponent(typeof(EnemyAI)) as EnemyAI).GetColor());
			_haventSetColor = false;
		}
	}
	
	public virtual void SetOriginator(Transform value)
	{
		Originator = value;
	}
}
