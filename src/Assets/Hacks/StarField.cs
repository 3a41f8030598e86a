/*
 * Draws a lattice of star particles on a 15-unit grid that follows the player in whole grid steps.
 * Start fills the particle array once. After that, CheckPosition runs every half second,
 * re-centres the grid on the player's cell as found by DivScalePos, and rewrites every particle.
 * The player comes from GameStateMachine, and the lookup is retried until a player exists.
 */
using UnityEngine;

[System.Serializable]
public class StarField : MonoBehaviour
{
	private Transform Player;
	private int _gapScale = 15;
	private Vector3 _prevPosition;
	private int _minY = 2;
	/// <summary>
	/// Sized for the cube layout: 20 x 10 x 20 = 4000 points.
	/// </summary>
	private ParticleSystem.Particle[] _particleArray = new ParticleSystem.Particle[4000];
	
	// Use this for initialization
	public virtual void Start ()
	{
		SetupLinks();
		_prevPosition = DivScalePos(transform.position);
		// Render queue 1 draws the star material ahead of most other geometry.
		renderer.material.renderQueue = 1;
		UpdateParticles();
		InvokeRepeating("CheckPosition", 0, 0.5f);
	}
	
	public virtual void SetupLinks()
	{
		if(!GameStateMachine.instance)
			return;
		Player = GameStateMachine.instance.GetPlayer();
	}
	
	public virtual void CheckPosition()
	{
		if(!Player)
		{
			SetupLinks();
			return;
		}
		
		Vector3 newPosition = DivScalePos(Player.position);
		if(newPosition != _prevPosition)
		{
			_prevPosition = newPosition;
		}
		UpdateParticles();
	}
	
	public virtual void UpdateParticles()
	{
		SetupParticleArray_Cube();
		particleSystem.SetParticles(_particleArray, _particleArray.Length);
	}

	public virtual void SetupParticleArray_Cube()
	{
		int particleIndex = 0;
		
		// i and k span -10..9 around the cell held in _prevPosition, and j spans _minY.._minY+9.
		// With _prevPosition.x = 2, x runs from 15*(-8)+0.5 = -119.5 to 15*11+0.5 = 165.5, and
		// height runs from 30 to 165.
		for(int i = -10; i < 10; i++)
		{
			for(int j = _minY; j < (_minY + 10); j++)
			{
				for(int k = -10; k < 10; k++)
				{
					_particleArray[particleIndex].position = new Vector3(_gapScale * (i + _prevPosition.x) + 0.5f, 
					                                                _gapScale * j,
					                                                _gapScale * (k + _prevPosition.z) + 0.5f);
					_particleArray[particleIndex].color = Color.white;
					_particleArray[particleIndex].size = 1;
					particleIndex++;
				}
			}
		}
	}
	
	public virtual void SetupParticleArray_SiliconLattice()
	{
		int particleIndex = 0;
		
		for(int i = -10; i < 10; i++)
		{
			for(int j = 2; j < 10; j++)
			{
				for(int k = -10; k < 10; k++)
				{
					// A point gets lifetime -1 unless the remainders of i, j and k modulo 2 are
					// equal and their sum modulo 4 is 0 or 1. Other points keep whatever lifetime
					// they had.
					if(i % 2 != j % 2 || 
					   j % 2 != k % 2 || 
					   (i + j + k) % 4 != 0 && (i + j + k) % 4 != 1)
					   _particleArray[particleIndex].lifetime = -1;

					_particleArray[particleIndex].position = new Vector3(_gapScale * (i + _prevPosition.x) + 0.5f, 
					                                                _gapScale * j,
					                                                _gapScale * (k + _prevPosition.z) + 0.5f);
					_particleArray[particleIndex].color = Color.white;
					_particleArray[particleIndex].size = 1;
					particleIndex++;
				}
			}
		}
	}
	public virtual Vector3 DivScalePos(Vector3 pos)
	{
		// Turns world units into grid cells by dividing by _gapScale and rounding. For example, x
		// = 37 becomes round(2.47) = 2.
		return new Vector3(Mathf.Round(pos.x / _gapScale), Mathf.Round(pos.y / _gapScale), Mathf.Round(pos.z / _gapScale));
	}
}
