/*
 * Animates one bright particle as a shooting star on the same 15-unit grid that StarField uses.
 * Once a player has been found, each frame moves the grid origin to the player's cell and advances
 * the particle from a start point toward a target. When the particle arrives, a short-lived effect
 * is left at the target and a new random start and target are picked around the player.
 */
using UnityEngine;

[System.Serializable]
public class StarFieldFlair : MonoBehaviour
{
	public GameObject particle;
	private Transform Player;
	private int _gapScale = 15;
	private Vector3 _prevPosition;
	private int _minY = 2;
	private Vector3 _startingPosition = Vector3.zero;
	private Vector3 _targetPosition = Vector3.zero;
	private float _lerpTimer;
	/// <summary>
	/// One particle is enough because only one shooting star moves at a time.
	/// </summary>
	private ParticleSystem.Particle[] _particleArray = new ParticleSystem.Particle[1];
	
	// Use this for initialization
	public virtual void Start ()
	{
		_prevPosition = DivScalePos(transform.position);
		renderer.material.renderQueue = 1;
	}
	
	public virtual void SetupLinks()
	{
		if(!GameStateMachine.instance)
			return;
		Player = GameStateMachine.instance.GetPlayer();
	}
	
	public virtual void Update ()
	{
		// Until GameStateMachine supplies a player, each frame only retries the lookup.
		if(!Player)
		{
			SetupLinks();
			return;
		}
		
		CheckPosition();
		UpdateParticles();
	}

	public virtual void CheckPosition()
	{
		Vector3 newPosition = DivScalePos(Player.position);
		if(newPosition != _prevPosition)
		{
			_prevPosition = newPosition;
		}
	}
	
	public virtual void UpdateParticles()
	{
		// _lerpTimer grows by 0.5 per second, so each flight lasts about two seconds.
		if(_lerpTimer >= 1)
		{
			SetupParticleArray_ShootingStar();
			return;
		}
		_particleArray[0].position = Vector3.Lerp(_startingPosition, _targetPosition, _lerpTimer);
		_particleArray[0].size = 3;
		_particleArray[0].color = Color.white;
		particleSystem.SetParticles(_particleArray, _particleArray.Length);
		
		_lerpTimer += 0.5f * Time.deltaTime;
	}
	
	public virtual void SetupParticleArray_ShootingStar()
	{
		// Both positions start at zero, so the first cycle leaves no effect. After that, one
		// effect is spawned at the end of each flight, grouped under "Temporary Objects" and
		// destroyed after 2 seconds.
		if(_targetPosition != Vector3.zero)
		{
			GameObject shootingStarParticle = (GameObject)Instantiate(particle, _targetPosition, Quaternion.identity);
			shootingStarParticle.transform.parent = GameObject.Find("Temporary Objects").transform;
			Destroy(shootingStarParticle, 2f);
		}
		_lerpTimer = 0;
		// Integer Random.Range excludes its upper bound, so offsets are -10..9 in x and z and
		// _minY.._minY+9 in y. They are then scaled by _gapScale as in StarField, so a y of 4
		// gives a height of 60.
		_startingPosition = new Vector3(Random.Range(- 10, 10), Random.Range(_minY, _minY + 10), Random.Range(-10, 10));
		_startingPosition.x = _gapScale * (_startingPosition.x + _prevPosition.x) + 0.5f;
		_startingPosition.y = _startingPosition.y * _gapScale;
		_startingPosition.z = _gapScale * (_startingPosition.z + _prevPosition.z) + 0.5f;
		
		_targetPosition = new Vector3(Random.Range(- 10, 10), Random.Range(_minY, _minY + 10), Random.Range(-10, 10));
		_targetPosition.x = _gapScale * (_targetPosition.x + _prevPosition.x) + 0.5f;
		_targetPosition.y = _targetPosition.y * _gapScale;
		_targetPosition.z = _gapScale * (_targetPosition.z + _prevPosition.z) + 0.5f;
	}
	
	public virtual Vector3 DivScalePos(Vector3 pos)
	{
		return new Vector3(Mathf.Round(pos.x / _gapScale), Mathf.Round(pos.y / _gapScale), Mathf.Round(pos.z / _gapScale));
	}
}
