using UnityEngine;

[System.Serializable]
public class DiscManager : LaserManager
{
	protected Vector3 _target;
	protected Transform _originator;
	protected Vector3 _up;
	protected bool _returning;

	public virtual void setTarget(Vector3 value)
	{
		_target = value;
	}
	
	public virtual void setOriginator(Transform value)
	{
		_originator = value;
	}
	
	public virtual void setUp(Vector3 value)
	{
		_up = value;
	}
	
	public virtual void ReturnToOriginator()
	{
		_returning = true;
	}
	
	//Fly to the target and stop there; once called back, fly to the originator and die there.
	public override void FixedUpdate()
	{
		var goal = _returning ? _originator.position : _target;
		if (Vector3.Distance(transform.position,goal) > speed * Time.fixedDeltaTime)
		{
			transform.rotation = Quaternion.LookRotation(goal - transform.position,_up);
			base.FixedUpdate();
		}
		else if (_returning)
			base.Die();
		else
			transform.position = _target;
	}
	
	//The disc passes through what it hits and outlasts its range: it dies only when it is back.
	public override void Die()
	{
	}
}
