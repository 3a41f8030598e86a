/*
 * Laser projectile that spins about its forward axis at a random rate from -1000 to 999 degrees
 * per second. Each physics step it also sets its texture scale to random whole numbers from 0 to
 * 3.
 */
using UnityEngine;

[System.Serializable]
public class PlasmaBallManager : LaserManager 
{
	private int rotateZ = 40;
	
	public override void Start()
	{
		base.Start();
		rotateZ = Random.Range(-1000,1000);
	}
	
	public override void FixedUpdate()
	{
		base.FixedUpdate();
		transform.Rotate(0,0,rotateZ*Time.fixedDeltaTime);
		renderer.material.mainTextureScale = new Vector2(Random.Range(0,4),
		                                             Random.Range(0,4));
	}
}
