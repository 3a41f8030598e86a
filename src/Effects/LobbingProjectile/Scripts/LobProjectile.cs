using UnityEngine; 

[System.Serializable]
public class LobProjectile : Photon.MonoBehaviour
{
  private float _speed = 15;

  // Controls how high the projectile flies if you run a straight line.
  private float _trajectoryHeight = 3;

  // On Fire and On Hit prefabs
  private string _inAirPrefab;
  private string _onHitPrefab;

  // Locations
  private Vector3 _startLocation = new Vector3(0, 0, 0);
  private Vector3 _endLocation = new Vector3(0, 0, 0);

  // Holders, for raising events back
  private Transform _originator;
  private Transform _enemy;

  // Track progress through the shot
  private float    _startTime = 5;
  private bool     _ready = true;

  // For Progress Long Distance Calc.
  private float _totalDistance;

  // If it's ready to fire (because it has an origin and target already), then set it going now.
  public virtual void  Start (){
    // Setup also computes this. Start recomputes it from whatever locations are set by then.
    _totalDistance = Vector3.Distance(_startLocation, _endLocation); // Find how far the shot has to go.

    // A scene object named "Temporary Objects" must exist, or this throws.
    transform.parent = GameObject.Find ("Temporary Objects").transform;
  }

  public virtual void FixedUpdate (){
    if (!photonView.isMine) return; // If this isn't our object, don't move it around.
    if (!_ready) return;        // If the collider isn't ready, don't let things move

    // Elapsed time counts from _startTime, which Setup resets.
    float timeDiff = Time.time - _startTime; // How long it's been moving
    float distanceCovered = timeDiff * _speed; // How far that means we've gone.
    // For example, speed 15 over 30 units means a 2 s flight and 0.5 progress after 1 s.
    float progressPercentage = distanceCovered / _totalDistance; // How close to the total distance that we've gone--this part keeps it flying at the right speed no matter the distance.

    // Written as !(p < 1) so that a zero-length shot, where 0/0 gives NaN, also lands at once
    // instead of never.
    if (!(progressPercentage < 1)){ // If we're close enough to the end, don't move anymore, and lob!
      DepositPayload();
    }
    else{
      // Interpolate between the start and end locations by percentage to current time.
      transform.position = Vector3.Lerp(_startLocation, _endLocation, progressPercentage);

      // Add a bump to the object's Y. Time travels from 0 to 1, on a line, so we need to exagerrate that with a sin wave.
      // This creates a nice arc, by bumping the object's height above its original but straight-line Y.
      float newHeight = transform.position.y + (_trajectoryHeight * Mathf.Sin(progressPercentage * Mathf.PI));
      Vector3 bumpedStep = transform.position;
      bumpedStep.y = newHeight;
      transform.position = bumpedStep;
    }
  }

  // Landing the shot.
  private void DepositPayload (){
    if(!photonView.isMine) return; // Don't let this run at all if it isn't our guy

    // Set height to ground height.
    int layerMask = ~((1 << LayerMask.NameToLayer("Sensors"))
                    | (1 << LayerMask.NameToLayer("Players"))
                    | (1 << LayerMask.NameToLayer("Enemies"))
                    | (1 << LayerMask.NameToLayer("EnemySecondary")));
    RaycastHit hit = new RaycastHit();
    // The ray reaches 1 unit below world y = 0. On a miss the payload lands where the shot
    // stopped.
    if(Physics.Raycast(transform.position, Vector3.down, out hit, (transform.position.y + 1), layerMask)){
      transform.position = hit.point;
    }

    // Spawn the on-hit prefab.
    GameObject spell = SpawnManager.NetworkSpawnScene(_onHitPrefab, transform.position, Quaternion.identity);   

    spell.transform.parent = GameObject.Find ("Temporary Objects").transform;

    // Send the message.
    spell.SendMessage ("SetOriginator", _originator, SendMessageOptions.DontRequireReceiver);
    spell.SendMessage ("SetEnemy", _enemy, SendMessageOptions.DontRequireReceiver);

    // The projectile is destroyed only after the spawned effect has been given its originator and
    // enemy.
    PhotonNetwork.Destroy (gameObject); // Delete the object.
  }

  // Set up the object, and give it values.
  public virtual void Setup (Transform orig, Transform enemy, Vector3 start, Vector3 end, string inAir, string onHit)
  {
    _originator = orig;
    _enemy = enemy;
    _startLocation = start;
    _endLocation = end;
    _inAirPrefab = inAir;
    _onHitPrefab = onHit;

    _startTime = Time.time;
    _totalDistance = Vector3.Distance(_startLocation, _endLocation); // This is used later, as well.

    // Apply the in-air effect
    GameObject effect = SpawnManager.NetworkSpawnScene(_inAirPrefab, transform.position, Quaternion.identity);
    ParentHelper helper = effect.GetComponent(typeof(ParentHelper)) as ParentHelper;
    // The in-air effect is parented through this object's view ID, so it travels with the shot.
    helper.ParentToThis(photonView.viewID);

    _ready = true;
  }

}
