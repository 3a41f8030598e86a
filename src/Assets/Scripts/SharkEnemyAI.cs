/*
 * A hovering ranged enemy built on RangedEnemyAI, whose stats scale with the loot level of the
 * building that produced it. Start derives range, speed, sensor radius, XP, health and damage from
 * _ilevel. TryAttack and TryTarget refuse to target anything standing just above the shark's back,
 * and SetState starts and stops dedicated music around aggro on a player. On death the owning
 * client resolves the killer, drops loot locally and tells the other clients to do the same.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable()]
public class SharkEnemyAI : RangedEnemyAI
{
    public float HoverHeight;
    private int _ilevel;
    public bool PlayingMusic;
    
    public SharkEnemyAI()
    {
        HoverHeight = 15;
        _ilevel = 500;
    }

    public override void Awake()
    {
        base.Awake();
        gameObject.name = "TF-147/J S.H.A.R.K.";
    }

    public override void Start()
    {
        base.Start();
        // Non-owning clients keep 500-400 = 100. The owner replaces this with the building's loot
        // level and computes health from it.
        _ilevel = _ilevel-400;
        int health = maxHealth;
        if (photonView.isMine)
        {
            _ilevel = ((BuildingManager)Originator.GetComponent(typeof(BuildingManager))).getLootLevel();
            health = EnemySpawner.GetEnemyHP(_ilevel, 0.5f);
            _intendedHealth = health;
        }
        // Range, speed and sensor radius only scale above loot level 1000. At 2000 the factor is
        // 2, giving range 60, speed 12 and sensor radius 90, and XP is 2000*2.5 = 5000.
        _attackRange = (30*Mathf.Max(1, _ilevel*0.001f));
        _moveSpeed = (6f*Mathf.Max(1, _ilevel*0.001f));
        _turningRadius = 3f;
        _projectile = PayloadIndex.Missile;
        _xp = ((int)(_ilevel*2.5f));
        SetMaxHealth(health);
        SetupDamage(_ilevel);
        _attackSpeed = 1.25f;
        _maxSensorRadius = (45*Mathf.Max(1, _ilevel*0.001f));
        _accuracy = 95;
    }

    protected override void SetupDamage(int lootLevel)
    {
        damage = EnemySpawner.GetEnemyDamage(lootLevel)*3;
    }
    
    public override float GetHeight()
    {
        return HoverHeight;
    }
    
    public override bool UpdateGrounded()
    {
        IsGrounded = true;
        return false;
    }
    
    protected override bool TryAttack()
    {
        bool result = false;
        // A target beyond the sensor radius is dropped and the shark returns to Idle without
        // attacking.
        if (target && !(Vector3.Distance(target.position, transform.position)<=_maxSensorRadius))
        {
            target = null;
            SetState(EnemyAI.EnemyState.Idle);
            result = false;
        }
        else
        {
            // A target riding the shark triggers CheckSensor and an attack speed of 4. Otherwise
            // the speed is 1.25, or 0.75 above loot level 100.
            if (target && IsSharkSurfing(target))
            {
                CheckSensor();
                _attackSpeed = 4;
            }
            else
            {
                _attackSpeed = 1.25f;
                if (_ilevel>100)
                {
                    _attackSpeed = 0.75f;
                }
            }
            result = base.TryAttack();
        }
        return result;
    }
    
    protected override GameObject FireProjectile(Vector3 firingPosition)
    {
        GameObject result = base.FireProjectile(firingPosition);
        // Projectiles get a range 10 units beyond the attack range; receivers without setRange
        // ignore this.
        result.SendMessage("setRange", (_attackRange+10), SendMessageOptions.DontRequireReceiver);
        return result;
    }
    
    protected override bool TryTarget(Collider other)
    {
        // Anything currently surfing the shark cannot be chosen as a target.
        return IsSharkSurfing(other.transform) ? false : base.TryTarget(other);
    }
    
    public override void SetState(EnemyAI.EnemyState newState)
    {
        if (!MusicPlayer.instance)
        {
            base.SetState(newState);
        }
        else
        {
            // PlayingMusic keeps repeated Aggroed transitions from restarting the music. It is
            // cleared only on a change from a non-idle state to Idle, or on death.
            if (newState==EnemyAI.EnemyState.Aggroed && target && target.CompareTag("Player"))
            {
                if (!PlayingMusic && MusicPlayer.instance)
                {
                    MusicPlayer.instance.PlaySharkMusic();
                    PlayingMusic = true;
                }
            }
            else
            {
                if (newState==EnemyAI.EnemyState.Idle && state!=EnemyAI.EnemyState.Idle)
                {
                    PlayingMusic = false;
                    if (MusicPlayer.instance)
                    {
                        MusicPlayer.instance.StopPlayingSharkMusic();
                    }
                }
            }
            base.SetState(newState);
        }
    }
    
    protected virtual bool IsSharkSurfing(Transform other)
    {
        bool surfing;
        if (!other)
        {
            surfing = false;
        }
        else
        {
            // Surfing means strictly above the shark by less than 10 units and within 5 units on
            // both x and z. For example, with the shark at y 15, a player at y 20 who is 3 units
            // off on x counts.
            if (other.position.y>transform.position.y && (other.position.y<transform.position.y+10 && (!(Mathf.Abs(other.position.x-transform.position.x)>=5) && (!(Mathf.Abs(other.position.z-transform.position.z)>=5)))))
            {
                // The achievement is granted whenever this check finds the local player surfing.
                if (other==GameStateMachine.instance.GetPlayer())
                {
                    AchievementManager.instance.Achieve(AchievementIndex.JumpingTheShark);
                }
                surfing = true;
            }
            else
            {
                surfing = false;
            }
        }
        return surfing;
    }
    
    public override void SetMaxHealth(int value)
    {
        maxHealth = value;
        currentHealth = value;
        // Mass is scaled by log10 of max health, clamped to 1..3: 50 HP gives about 1.7, 5 HP
        // gives 1 and 100000 HP gives 3.
        float massMultiplier = Mathf.Log10(maxHealth);
        massMultiplier = Mathf.Clamp(massMultiplier, 1f, 3f);
        rigidbody.mass = (rigidbody.mass*massMultiplier);
    }
    
    public override void Die()
    {
        base.Die();
        AchievementManager.instance.Achieve(AchievementIndex.SCRED);
        if (photonView.isMine)
        {
            // Only the owner resolves the killer's view ID. It then drops loot locally and sends
            // that ID to the other clients so they drop it too.
            int playerViewID = PhotonViewHelper.GetViewID(whoHitMe);
            DropLoot(playerViewID);
            photonView.RPC("DropLoot", PhotonTargets.Others, new object[]{playerViewID});
        }
        PlayingMusic = false;
        if (MusicPlayer.instance)
        {
            MusicPlayer.instance.StopPlayingSharkMusic();
        }
    }
    
    [RPC]
    private void DropLoot(int playerViewID)
    {
        Vector3 spot = GetCenter();
        GameObject lootCube = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), spot, Quaternion.identity);
        LootCubeManager manager = (LootCubeManager)lootCube.GetComponent(typeof(LootCubeManager));
        Transform player = PhotonViewHelper.GetTransform(playerViewID);
        if (player)
        {
            // Loot find is applied only when the killer's transform and its InventoryControl are
            // found on this client.
            InventoryControl inventory = (InventoryControl)player.GetComponent("InventoryControl");
            if (inventory)
            {
                manager.SetLootFind(inventory.GetAffixTotal(Affix.LootFind), _ilevel);
            }
        }
        manager.SetRarity(RarityType.RareOrBetter, _ilevel);
        manager.DontDie();
    }
    
    protected override void Shatter(Vector3 hitLocation)
    {
        ShatterIntoCubes shatteringTool = (ShatterIntoCubes)transform.GetComponent(typeof(ShatterIntoCubes));
        if (shatteringTool)
        {
            Transform bodyContainer = transform.Find("Body");
            // Baking the skinned mesh captures the body's current pose for the shatter effect.
            Mesh mesh = new Mesh();
            ((SkinnedMeshRenderer)bodyContainer.GetComponent(typeof(SkinnedMeshRenderer))).BakeMesh(mesh);
            shatteringTool.BigShatter(mesh, GetColor(), GetCenter(), null, rigidbody.velocity, GetCenter());
        }
    }
}
