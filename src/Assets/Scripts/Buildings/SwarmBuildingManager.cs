/*
 * Makes a building that keeps blending its colour toward random saturated targets while the game
 * is running and any of its pieces is on screen. It also lays out up to 16 spawn points in a grid
 * over its bounding box. Renderers are cached in Start and cached again after the geometry is
 * rebuilt, so the colour pass reaches newly created pieces. Photosensitive mode, read from saved
 * preferences, slows the blend and darkens the target colours.
 */
using UnityEngine;

[System.Serializable]
public class SwarmBuildingManager : BuildingManager {
	
	Color _targetColor = Color.red;
	float _colorCounter = 0f;
	bool _photosensitive;
	
	Component[] _childRenderers;
	
	public override void Start () {
		base.Start ();
		_photosensitive = PlayerPrefsX.GetBool("Photosensitive Mode", false);
		
		_childRenderers = GetComponentsInChildren(typeof(Renderer));
	}
	
	public override void Update () {
		ColorTween();
		base.Update ();
	}
	
	protected override float[] BuildingComponentChances() {
		float[] chances = new float[2];
		chances[0] = 5f;
		chances[1] = 0;
		return chances;
	}
	
	[RPC]
	protected override void CreateSpawnPoints () {
		// Walks x and z from one unit inside the box edges. Each step is at least 2 units or a
		// quarter of the box size, so a 20-wide box steps by 5. Each point is snapped to a cell
		// centre (rounded, plus 0.5) and cast down from just above the box top so it sits on
		// whatever surface it hits.
		float i = _boundingBox.min.x + 1;
		while (i < (_boundingBox.max.x - 1)) {
			float j = _boundingBox.min.z + 1;
			while (j < (_boundingBox.max.z - 1)) {
				Vector3 offset = new Vector3(Mathf.RoundToInt(i) + 0.5f, _boundingBox.size.y + 0.01f, Mathf.RoundToInt(j) + 0.5f);
				RaycastHit outHit = new RaycastHit();
				if(Physics.Raycast(offset, Vector3.down, out outHit, offset.y)) {
					offset.y = outHit.point.y + 0.01f;
				}
				GameObject sp = SpawnManager.LocalSpawn(SpawnPoint, offset, Quaternion.identity);
				SpawnPoints.Add(sp);
				
				// The cap of 16 is checked in both loops so the outer loop stops as well.
				if(SpawnPoints.length >= 16)
					break;
					
				j += Mathf.Max(2, (_boundingBox.size.z * .25f));
			}
			if(SpawnPoints.length >= 16)
					break;
					
			i += Mathf.Max(2, (_boundingBox.size.x * .25f));
		}
		
		for (int iter = 0; iter < SpawnPoints.length; iter++) {
			GameObject sp = (GameObject)SpawnPoints[iter];
			// Each spawn point's quad takes the building colour, and the point becomes a child of
			// the building.
			sp.transform.Find("Quad").renderer.material.SetColor("_Color", getColor());
			
			sp.transform.parent = transform;
		}
	}
	
	public override void CreateRectBuildingGeometryAfterSeed (Rect rect) {
		base.CreateRectBuildingGeometryAfterSeed (rect);
		
		_childRenderers = GetComponentsInChildren(typeof(Renderer));
	}
	
	protected override void Randomize () {
		_buildingType = BuildingManager.BuildingType.Swarm;
		
		ColorizeBuilding();
		RandomName();
	}
	
	public override void Die () {
		AchievementManager.instance.Achieve(AchievementIndex.Spam);
		base.Die();
	}
	
	protected virtual void ColorTween () {
		if(!GameStateMachine.instance || GameStateMachine.instance.getstate() != GameState.Running)
			return;
		
		// If none of the cached pieces is visible, nothing changes, so off-screen buildings keep
		// their current colour.
		bool somethingIsVisible = false;
		foreach (Renderer col in _childRenderers) {
			if(col.isVisible) {
				somethingIsVisible = true;
				break;
			}
		}
		if(!somethingIsVisible)
			return;
		
		// _colorCounter grows every frame and is used as the Lerp factor, so the blend speeds up.
		// At 0.006 per frame it reaches 1 after about 167 frames. Lerp then returns the target
		// exactly, and the else branch picks a new target.
		if(BuildingColor != _targetColor) {
			if(_photosensitive)
				_colorCounter += 0.001f;
			else
				_colorCounter += 0.006f;
			
			BuildingColor = Color.Lerp(BuildingColor, _targetColor, _colorCounter);
		}
		else {
			_colorCounter = 0f;
			// Each case sets one channel to 1, one to a random value from 0 to 0.85 and one to 0,
			// giving six hue families.
			int rng = Random.Range(0, 6);
			switch(rng) {
				case 0: _targetColor = new Color(1f,Random.Range(0f,0.85f),0f,1f); break;
				case 1: _targetColor = new Color(Random.Range(0f,0.85f),1f,0f,1f); break;
				case 2: _targetColor = new Color(1f,0f,Random.Range(0f,0.85f),1f); break;
				
				case 3: _targetColor = new Color(Random.Range(0f,0.85f),0f,1f,1f); break;
				case 4: _targetColor = new Color(0f,1f,Random.Range(0f,0.85f),1f); break;
				case 5: _targetColor = new Color(0f,Random.Range(0f,0.85f),1f,1f); break;
			}
			
			// Subtracts up to 0.75 from each channel, so (1, 0.5, 0) becomes (0.25, 0, 0).
			if(_photosensitive)
				_targetColor -= new Color(Mathf.Min(_targetColor.r, 0.75f),
										  Mathf.Min(_targetColor.g, 0.75f),
										  Mathf.Min(_targetColor.b, 0.75f),
										  0f);
		}
		
		// Pushes the current colour to every cached renderer on each frame the tween runs.
		foreach (Renderer col in _childRenderers) {
			col.material.color = getColor();
		}
	}
}
