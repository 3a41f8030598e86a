/*
 * A networked enemy whose owning machine (photonView.isMine) alone senses, moves, attacks and
 * applies damage; other machines forward hits to the master client. Start takes its level and
 * colour from the originating BuildingManager, derives health, damage and XP from the level, sets
 * up the affixes, and on the owner starts CheckSensor every half second. CheckSensor hands each
 * player in range to TryTarget, which aggroes on the nearest. FixedUpdate then turns toward the
 * target and either attacks through the "Attack" animation event or walks the AStar path,
 * replanned each second. Health reaching zero sends "Die", and Die pays XP, tells the building and
 * destroys the object.
 */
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
    public float currentHealth;
    /// <summary>
    /// The health Start passes to SetMaxHealth: the owner computes it from the level, other
    /// machines use it as it stands.
    /// </summary>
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

    /// <summary>
    /// Kept at 1 when no building spawned it.
    /// </summary>
    protected int _level = 1;
    protected Color _color = Color.red;
    protected float _nextAttackTime;
    protected float _nextStepTime;
    /// <summary>
    /// Where the last hit landed; Vector3.zero means none recorded, and the centre is used instead.
    /// </summary>
    protected Vector3 _lastHit;
    /// <summary>
    /// Waypoints from AStar.FindPath, with _pathIndex pointing at the next one still to reach.
    /// </summary>
    protected Vector3[] _path;
    protected int _pathIndex;
    /// <summary>
    /// The climbable it is inside; while set, gravity is off and it rises at _moveSpeed.
    /// </summary>
    protected Transform _climbing;
    protected float _nextPathTime;
    protected float _nextGroundTime;
    protected float _groundHeight;
    protected bool _dead;

    public EnemyAI()
    {
        _attackRange = 2.5f;
        _moveSpeed = 4f;
        _turningRadius = 5f;
        _attackSpeed = 1f;
        _maxSensorRadius = 20f;
        _accuracy = 90;
        currentHealth = maxHealth = _intendedHealth = 1;
    }

    /// <summary>
    /// A scene object named "Enemies" must exist, or GameObject.Find returns null and the parenting
    /// throws.
    /// </summary>
    public virtual void Awake()
    {
        GameObject enemies = GameObject.Find("Enemies");
        transform.parent = enemies.transform;
    }

    // Its level and colour come from the building that spawned it; the affixes set up once its health is known.
    public virtual void Start()
    {
        BuildingManager building = Originator ? (BuildingManager)Originator.GetComponent(typeof(BuildingManager)) : null;
        if (building)
        {
            _level = building.getLootLevel();
            _color = building.getColor();
            _color.a = 1;
        }
        if (photonView.isMine)
            _intendedHealth = EnemySpawner.GetEnemyHP(_level, 1f);
        SetMaxHealth(_intendedHealth);
        SetupDamage(_level);
        // For example, level 3 gives 2 + 2 * 3 = 8 XP.
        _xp = 2 + 2 * _level;
        foreach (EnemyAffix affix in GetComponentsInChildren(typeof(EnemyAffix)))
            affix.Setup();
        ResetColor();
        // Only the owner scans for targets: first after 0.1 s, then every 0.5 s until Die cancels
        // it.
        if (photonView.isMine)
            InvokeRepeating("CheckSensor", 0.1f, 0.5f);
    }

    // How high its middle keeps above the ground: half its height for a walker, its flight height for one that hovers.
    public virtual float GetHeight()
    {
        return GetHalfHeight();
    }

    // True for a walker, which gravity holds on the ground (resting there when its fall stops); false for one that hovers.
    public virtual bool UpdateGrounded()
    {
        // Grounded while climbing or while vertical speed is under 0.1; the true result marks a
        // walker.
        IsGrounded = _climbing || Mathf.Abs(rigidbody.velocity.y) < 0.1f;
        return true;
    }

    // The ground under it, looked up twice a second.
    protected float GroundHeight()
    {
        RaycastHit hit;
        if (Time.time >= _nextGroundTime)
        {
            _nextGroundTime = Time.time + 0.5f;
            // Ray straight down 1000 units on the Ground layer; with no hit the ground counts as
            // height 0.
            _groundHeight = Physics.Raycast(transform.position, Vector3.down, out hit, 1000, 1 << LayerMask.NameToLayer("Ground")) ? hit.point.y : 0;
        }
        return _groundHeight;
    }

    public virtual void FixedUpdate()
    {
        if (!photonView.isMine || _dead)
            return;
        Vector3 v = rigidbody.velocity;
        rigidbody.useGravity = UpdateGrounded() && !_climbing;
        if (_climbing)
            v.y = _moveSpeed;
        else if (!rigidbody.useGravity)
            v.y = (GroundHeight() + GetHeight() - transform.position.y) * 5;
        Vector3 walk = Vector3.zero;
        BuffManager buffs = (BuffManager)GetComponent(typeof(BuffManager));
        // An immobilized enemy neither turns nor walks, but still falls or hovers.
        bool immobile = buffs && buffs.IsImmobilized();
        if (state == EnemyState.Aggroed && target && !immobile)
        {
            Vector3 look = target.position - transform.position;
            look.y = 0;
            if (look.sqrMagnitude > 0.01f)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(look), Mathf.Min(1, _turningRadius * Time.deltaTime));
            // TryAttack can clear the target, hence the second check before walking.
            if (!TryAttack() && target)
            {
                if (Time.time >= _nextPathTime)
                    UpdatePath();
                Vector3 goal = target.position;
                if (_path != null && _pathIndex < _path.Length)
                {
                    goal = _path[_pathIndex];
                    // A waypoint within 1 unit horizontally counts as reached; past the last one
                    // it walks straight at the target.
                    if (new Vector2(goal.x - transform.position.x, goal.z - transform.position.z).magnitude < 1)
                        _pathIndex++;
                }
                walk = goal - transform.position;
                walk.y = 0;
                // Slows scale the speed, for example 4 * (1 - 0.25) = 3.
                walk = walk.normalized * _moveSpeed * (1 - (buffs ? buffs.SlowAmount() : 0));
            }
        }
        if (IsGrounded)
        {
            // Only on the ground does it steer, closing half the gap to the walk velocity each
            // step; in the air it keeps its momentum.
            v.x = Mathf.Lerp(v.x, walk.x, 0.5f);
            v.z = Mathf.Lerp(v.z, walk.z, 0.5f);
        }
        rigidbody.velocity = v;
        // A footstep event at most every 0.4 s while walking on the ground.
        if (IsGrounded && walk != Vector3.zero && Time.time >= _nextStepTime)
        {
            _nextStepTime = Time.time + 0.4f;
            Animate("OnFootstep");
        }
    }

    // The model's animation events (PassAttackUp, PassDieUp, PassFootStepUp) stand in for the animations' own.
    protected void Animate(string animationEvent)
    {
        // The event goes to a "Model" child when there is one, otherwise to this object, where
        // Attack and Die receive it.
        Transform model = transform.Find("Model");
        (model ? model : transform).SendMessage(animationEvent, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void SetState(EnemyState newState)
    {
        state = newState;
        // Aggroing plans a path at once rather than waiting for the one-second replan.
        if (newState == EnemyState.Aggroed)
            UpdatePath();
    }

    public virtual void SetMaxHealth(int value)
    {
        maxHealth = value;
        currentHealth = value;
    }

    protected virtual void SetupDamage(int lootLevel)
    {
        damage = EnemySpawner.GetEnemyDamage(lootLevel);
    }

    // True while the target is in range (no need to walk); attacks when the cooldown allows.
    protected virtual bool TryAttack()
    {
        // The target is dropped, and it goes idle, when gone, inactive or beyond twice the sensor
        // radius (40 with the default 20).
        if (!target || !target.gameObject.activeInHierarchy || Vector3.Distance(target.position, transform.position) > 2 * _maxSensorRadius)
        {
            target = null;
            SetState(EnemyState.Idle);
            return false;
        }
        // Range is measured from the collider's centre, not the pivot.
        if (Vector3.Distance(target.position, GetCenter()) > _attackRange)
            return false;
        if (Time.time >= _nextAttackTime)
        {
            // One attack per _attackSpeed seconds; between attacks it still returns true and
            // stands still.
            _nextAttackTime = Time.time + _attackSpeed;
            Animate("Attack");
        }
        return true;
    }

    public virtual void Attack()
    {
        if (target && !_dead)
            target.SendMessage("TakeDamage", GetDamage(), SendMessageOptions.DontRequireReceiver);
    }

    protected virtual bool TryTarget(Collider other)
    {
        Transform t = other.transform;
        // Only non-friendly objects tagged Player can become targets.
        if (_dead || !t.CompareTag("Player") || isFriendly(t))
            return false;
        // A current target at least as near is kept, so it switches only to a strictly nearer
        // player.
        if (target && target != t && Vector3.Distance(target.position, transform.position) <= Vector3.Distance(t.position, transform.position))
            return false;
        target = t;
        if (state != EnemyState.Aggroed)
            SetState(EnemyState.Aggroed);
        return true;
    }

    public void CheckSensor()
    {
        if (!_dead)
            foreach (Collider c in Physics.OverlapSphere(GetCenter(), _maxSensorRadius, 1 << LayerMask.NameToLayer("Players")))
                TryTarget(c);
    }

    public virtual void TakeDamage(DamagePacket packet)
    {
        // Non-owners send the hit to the master client with this view's id instead of applying it.
        if (photonView.isMine)
            TakeDamageActual(packet);
        else
            EnemyNetworkDamage.instance.photonView.RPC("TakeDamage", PhotonTargets.MasterClient, photonView.viewID, packet.Damage, packet.Originator, packet.Crit, packet.Location);
    }

    public void TakeDamageActual(DamagePacket packet)
    {
        Transform who = PhotonViewHelper.GetTransform(packet.Originator);
        // Hits while dying are ignored, as are positive hits from friends; zero or negative damage
        // passes through from anyone.
        if (state == EnemyState.Dying || (packet.Damage > 0 && isFriendly(who)))
            return;
        ShieldManager shield = (ShieldManager)GetComponent(typeof(ShieldManager));
        // The shield may change the packet before health is touched.
        if (shield)
            packet = shield.DamageShield(packet);
        float oldHealth = currentHealth;
        // Clamped to 0..maxHealth, so negative damage heals only up to full and overkill stops at
        // 0.
        currentHealth = Mathf.Clamp(currentHealth - packet.Damage, 0, maxHealth);
        _lastHit = packet.Location == Vector3.zero ? GetCenter() : packet.Location;
        if (who)
        {
            whoHitMe = who;
            // An idle enemy hit by a player turns on that player.
            if (state == EnemyState.Idle && who.CompareTag("Player"))
            {
                target = who;
                SetState(EnemyState.Aggroed);
            }
        }
        // Shows the health actually lost: 3 health hit for 10 shows 3.
        if (oldHealth > currentHealth && FloatingTextManager.instance)
        {
            if (packet.Crit)
                FloatingTextManager.instance.spawnCritText(oldHealth - currentHealth, _lastHit);
            else
                FloatingTextManager.instance.spawnFloatingText(oldHealth - currentHealth, _lastHit);
        }
        if (currentHealth <= 0)
        {
            // Dying blocks further damage; Die runs when the "Die" event reaches it.
            SetState(EnemyState.Dying);
            Animate("Die");
        }
    }

    // A cancelled hack takes its enemies back (BuildingManager.KillAllSpawnedEnemies) without XP.
    public void DieNoXP()
    {
        whoHitMe = null;
        Die();
    }

    // XP to whoever hit it, its building told, the affixes gone, then it shatters.
    public virtual void Die()
    {
        // Guards against a second "Die" event or a DieNoXP after death.
        if (_dead)
            return;
        _dead = true;
        state = EnemyState.Dying;
        CancelInvoke("CheckSensor");
        foreach (EnemyAffix affix in GetComponentsInChildren(typeof(EnemyAffix)))
            affix.Die();
        // The shatter effect plays on every machine; the rest is left to the owner.
        Shatter(_lastHit == Vector3.zero ? GetCenter() : _lastHit);
        if (!photonView.isMine)
            return;
        InventoryControl inventory = whoHitMe ? (InventoryControl)whoHitMe.GetComponent(typeof(InventoryControl)) : null;
        // XP only when the last hitter has an InventoryControl; DieNoXP clears the hitter first.
        if (inventory)
            inventory.AddXP(new XPPacket(_xp, true));
        BuildingManager building = Originator ? (BuildingManager)Originator.GetComponent(typeof(BuildingManager)) : null;
        if (building)
            building.RemoveEnemy(gameObject);
        PhotonNetwork.Destroy(gameObject);
    }

    protected virtual void Shatter(Vector3 hitLocation)
    {
        ShatterIntoCubes shatteringTool = (ShatterIntoCubes)GetComponent(typeof(ShatterIntoCubes));
        if (shatteringTool)
            shatteringTool.BigShatter(new Mesh(), GetColor(), GetCenter(), null, rigidbody ? rigidbody.velocity : Vector3.zero, hitLocation);
    }

    // GameStateMachine.KillAllEnemies sends the shark home with this.
    public void Reset()
    {
        target = null;
        SetState(EnemyState.Idle);
        currentHealth = maxHealth;
        if (rigidbody)
            rigidbody.velocity = Vector3.zero;
    }

    public void Colorize(Color color)
    {
        foreach (Renderer r in GetComponentsInChildren(typeof(Renderer)))
            r.material.color = color;
    }

    public void ResetColor()
    {
        Colorize(GetColor());
    }

    public Vector3 GetCenter()
    {
        return collider ? collider.bounds.center : transform.position;
    }

    public float GetHalfHeight()
    {
        return collider ? collider.bounds.extents.y : 0.5f;
    }

    public Color GetColor()
    {
        return _color;
    }

    public string GetName()
    {
        return gameObject.name.Replace("(Clone)", string.Empty);
    }

    public int GetCurrentHealth()
    {
        // Rounds up, so 0.2 health shows as 1.
        return (int)System.Math.Ceiling(currentHealth);
    }

    public int GetMaxHealth()
    {
        return maxHealth;
    }

    public bool GetFriendly()
    {
        // It counts as the player's own when its originator is tagged Player.
        return Originator && Originator.CompareTag("Player");
    }

    // Enemies of one originator are friends; players are friends of the enemies they own.
    public bool isFriendly(Transform other)
    {
        if (!other)
            return false;
        if (other == transform || other == Originator)
            return true;
        EnemyAI enemy = (EnemyAI)other.GetComponent(typeof(EnemyAI));
        // A hit on a child collider is traced to the enemy on its parent.
        if (!enemy && other.parent)
            enemy = (EnemyAI)other.parent.GetComponent(typeof(EnemyAI));
        if (enemy)
            return enemy.Originator == Originator;
        // A player is a friend only of enemies owned by a player.
        return other.CompareTag("Player") && GetFriendly();
    }

    public EnemyState GetState()
    {
        return state;
    }

    public DamagePacket GetDamage()
    {
        return new DamagePacket(damage, photonView.viewID);
    }

    public Transform GetOriginator()
    {
        return Originator;
    }

    // AStar's way around the buildings to the target, when it has one; else it walks straight at it.
    public void UpdatePath()
    {
        // Each call pushes the next replan one second away; an empty path means walking straight
        // at the target.
        _nextPathTime = Time.time + 1;
        _pathIndex = 0;
        _path = target && AStar.instance ? AStar.instance.FindPath(transform.position, target.position).ToArray() : null;
    }

    public void Teleport(Vector3 position)
    {
        // Lifted by GetHeight so it lands standing or hovering, not sunk into the ground.
        transform.position = position + Vector3.up * GetHeight();
        if (rigidbody)
            rigidbody.velocity = Vector3.zero;
        UpdatePath();
    }

    // ClimableTrigger calls this on entering and on leaving its climbable: it climbs while inside.
    public void ClimbThis(Transform climbable)
    {
        // A second call with the same climbable clears it; a call with a different one switches to
        // that one.
        _climbing = _climbing == climbable ? null : climbable;
    }

    public void AddImpact(ImpactPacket impact)
    {
        // Velocity change is direction * force / mass, for example force 10 on mass 2 adds 5 along
        // the direction.
        if (rigidbody && !_dead)
            rigidbody.velocity += impact.direction * impact.force / rigidbody.mass;
    }
}
