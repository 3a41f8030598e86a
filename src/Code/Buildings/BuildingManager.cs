/*
 * Runs one procedurally built building through its life in a networked game. The building gets its
 * geometry from a seed, spawns waves of enemies while it is hacked, and is emptied and ghosted
 * when the hack ends. The owning peer (photonView.isMine) picks the seed and runs enemy spawning,
 * teleporting and EndHack. State changes such as SetupHack, CancelHackRPC, KillEnemyPhaseRPC and
 * EndHackRPC run locally and go to the other peers by RPC, so each copy moves State from Idle to
 * BeingHacked to EndingHack to Dead. Peers that join later ask the master client for seed, plot
 * and hack data, then rebuild the same geometry by reseeding UnityEngine.Random before the same
 * generation calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Photon MonoBehaviour for one building. It keeps the shared seed, the generated bounding box, the
/// spawned enemy list and the hack state that Update polls each frame.
/// </summary>
[Serializable]
public class BuildingManager : Photon.MonoBehaviour {

	/// <summary>
	/// Randomize casts Random.Range(0, 6) to this enum, so only the first six members can be rolled
	/// there. Reordering members changes which types are produced, which colors ColorizeBuilding
	/// gives and which name pieces are used.
	/// </summary>
	[Serializable]
	public enum BuildingType {
		Weapons,
		Bank,
		Country,
		Space,
		Biology,
		Tech,
		Swarm
	}


    /// <summary>
    /// Set from the bounding-box volume, or fixed per subclass, in CreateModularBuildingGeometry.
    /// It scales the link reward in EndHack, the achievements in Die and the level passed to
    /// dropped loot.
    /// </summary>
    protected int LootLevel = 1;
    protected string Name = "Loots 'R Us";
    /// <summary>
    /// Meanings gathered from each chosen name part in RandomName, plus one for the building type.
    /// </summary>
    protected UnityScript.Lang.Array _nameMeanings = new UnityScript.Lang.Array();
    protected bool _nameIsPlural = false;
    protected Bounds _boundingBox;

    /// <summary>
    /// Radius of the hack around _hackPoint. It is overwritten by SetupHack and bounds how far
    /// spawn points are placed and how far enemies may stray.
    /// </summary>
    protected float _hackRange = 10;
    protected Vector3 _hackPoint;

    protected Transform _hacker;

    public int EnemiesWaitingToSpawn = 0;
    public AudioClip[] AmbientSounds;

	public String[] BuildingComponents = null;

    public GameObject InfoTerminal;

    /// <summary>
    /// Prefab name handed to SpawnManager.LocalSpawn for each spawn point marker.
    /// </summary>
    protected string SpawnPoint = "SpawnPoint";
    protected Transform Player;
    protected LinkController _link;

    protected BuildingState State = BuildingState.Idle;
    protected Color BuildingColor = Color.cyan;
    protected BuildingType _buildingType = BuildingType.Weapons;

    protected float MinDistanceToPlayer = 5;
    /// <summary>
    /// Starts at 8, so the first wave of a fresh hack comes 2 seconds after SetupHack.
    /// CancelHackRPC sets it to 9.5, so a later hack's first wave comes after 0.5 seconds.
    /// </summary>
    protected float EnemySpawnTime = 10;	// seconds actually
    protected float EnemySpawnTimer = 8;
    /// <summary>
    /// Enemies owned by the current hack. Destroyed entries turn Unity-null and are pruned by
    /// RemoveDeadEnemies before counts are read.
    /// </summary>
    protected UnityScript.Lang.Array SpawnedEnemies = new UnityScript.Lang.Array();
    protected bool HaveSpawnedEnemies = false;
    /// <summary>
    /// Spawn point GameObjects made by CreateSpawnPoints and parented to this building.
    /// DestroySpawnPoints empties the list again.
    /// </summary>
    protected UnityScript.Lang.Array SpawnPoints = new UnityScript.Lang.Array();
    private float _lootFind;

    /// <summary>
    /// Seed for all geometry and spawn point randomness. The owner replaces it in
    /// CreateRectBuildingGeometry and other peers receive it through SetupBuildingFromNetwork.
    /// </summary>
    public int _seed = 12345;
    public Rect _plotRect;
	
    public virtual void Awake()
    {
        // Re-parents the building under the scene object named "Buildings". Awake fails if that
        // object is missing.
        transform.parent = GameObject.Find("Buildings").transform;
    }
    public virtual void Start()
    {
        // Only non-owning copies request settings. The owner builds its geometry through
        // CreateRectBuildingGeometry instead.
        if (photonView && !photonView.isMine)
            GetBuildingSettings();
    }

    //called once per frame
    public virtual void Update()
    {
        // While being hacked, waves come on a fixed timer. A new wave also comes early once an
        // earlier wave is fully dead and more than 2 seconds have passed since the last one.
        if (State == BuildingState.BeingHacked) {
            if (!_hacker) // player may unexpectedly die due to enemy spawn
            {
                CancelHack();
                return;
            }

            // Dead enemies are pruned first, so the SpawnedEnemies.length == 0 test below sees
            // only living ones.
            EnemySpawnTimer += Time.deltaTime;
            RemoveDeadEnemies();

            // Example with EnemySpawnTime 10: after a wave at t=0, if every enemy dies by t=3, the
            // second clause fires at t=3 instead of waiting until t=10.
            if (EnemySpawnTimer >= EnemySpawnTime || (HaveSpawnedEnemies && EnemySpawnTimer > 2 && SpawnedEnemies.length == 0)) {
                EnemySpawnTimer = 0;
                SpawnEnemyWave();
            }
        }
		else if (State == BuildingState.EndingHack) {

            // In the ending phase, pending enemies are still spawned, and the hack only ends once
            // both the living and the waiting counts reach zero.
            if (EnemiesWaitingToSpawn > 0)
				SpawnEnemyWave();

            RemoveDeadEnemies();

            if (SpawnedEnemies.length + EnemiesWaitingToSpawn == 0) {
				// EndHack returns at once on non-owners, so only the owner finishes the hack and
				// broadcasts EndHackRPC.
				EndHack();
			}
		}
    }
    protected virtual UnityScript.Lang.Array SpawnEnemyWave()
    {
        // Only the owner spawns. Other peers learn of the enemies through the AddSpawnedEnemies
        // RPC below.
        if (!photonView.isMine)
            return null;

        HaveSpawnedEnemies = true;

		// EnemySpawner receives the world positions of the current spawn points, the building type
		// and the hacker's transform.
		UnityScript.Lang.Array temp = EnemySpawner.instance.SpawnEnemyWave(this.transform, SpawnPointPositions(), _buildingType, _hacker);

        for (int i = 0; i < temp.length; i++) {
			GameObject curEnemy = (GameObject)temp[i];
            SpawnedEnemies.Add(curEnemy);
        }

		// The RPC carries every enemy currently tracked, not only this wave. Receivers skip ids
		// they already hold.
		List<int> enemyViewIDs = GetEnemyViewIDs();

		// The int view ids are packed into raw bytes and sent as a Base64 string. For example, 3
		// ids make 12 bytes and a 16-character string.
		byte[] idBytes = new byte[enemyViewIDs.Count * sizeof(int)];
		Buffer.BlockCopy(enemyViewIDs.ToArray(), 0, idBytes, 0, idBytes.Length);
		System.String encodedViewIDs = Convert.ToBase64String(idBytes);
		photonView.RPC ("AddSpawnedEnemies", PhotonTargets.Others, encodedViewIDs);

        return SpawnedEnemies;
    }
    public virtual int GetSpawnedEnemiesCount()
    {
        // Prunes destroyed enemies first, so the count covers only living ones.
        RemoveDeadEnemies();

        return SpawnedEnemies.length;
    }
    public virtual BuildingState GetState()
    {
        return State;
    }

    [RPC]
	protected virtual void AddSpawnedEnemies(String encodedViewIDs)
    {
        // Reverses the packing in SpawnEnemyWave. Integer division drops any trailing bytes that
        // do not fill a whole int.
        byte[] idBytes = Convert.FromBase64String(encodedViewIDs);
        int[] enemyViewIDs = new int[idBytes.Length / sizeof(int)];
        Buffer.BlockCopy(idBytes, 0, enemyViewIDs, 0, enemyViewIDs.Length * sizeof(int));

		for (int i = 0; i < enemyViewIDs.Length; i++ ) {
			GameObject g = PhotonViewHelper.GetGameObject(enemyViewIDs[i]);
			// Ids whose object can't be found are skipped, and duplicates are ignored, since each
			// RPC resends the full list.
			if (g && !SpawnedEnemies.Contains(g))
				SpawnedEnemies.Add(g);
		}
	}

	protected virtual List<int> GetEnemyViewIDs()
	{
		// Collects the PhotonView id of each living enemy and skips destroyed entries. Each enemy
		// is expected to carry a PhotonView.
		List<int> ReturnList = new List<int>();

		foreach (object mEnemy in SpawnedEnemies) {
			GameObject enemy = mEnemy as GameObject;
			if (enemy) {
				ReturnList.Add(((PhotonView)enemy.GetComponent(typeof(PhotonView))).viewID);
			}
		}

		return ReturnList;
	}

    protected virtual void KillAllSpawnedEnemies()
    {
        if (!photonView.isMine)
            return;

        // Loops over a copy, so a receiver of DieNoXP that removes itself through RemoveEnemy does
        // not change the collection being enumerated.
        foreach (object mEnemy in new ArrayList(SpawnedEnemies)) {
            GameObject enemy = mEnemy as GameObject;
            if (enemy) {
				// Reactivates enemies that TeleportFarEnemies may have deactivated before sending
				// them the message.
				enemy.transform.active = true;
				enemy.SendMessage("DieNoXP", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    protected virtual void DestroySpawnPoints()
    {
        for (int i = 0; i < SpawnPoints.length; i++)
            UnityEngine.Object.Destroy((UnityEngine.Object)SpawnPoints[i]);

        // A fresh array replaces the old one, so later SpawnPointPositions calls return nothing
        // until CreateSpawnPoints runs again.
        SpawnPoints = new UnityScript.Lang.Array();
    }
    protected virtual void RemoveDeadEnemies()
    {
        for (int i = 0; i < SpawnedEnemies.length; i++) {
            // The cast to UnityEngine.Object uses Unity's overloaded null check, which also treats
            // destroyed objects as null. Stepping i back rechecks the element that shifted into
            // the removed slot.
            if ((SpawnedEnemies[i] as UnityEngine.Object) == null) {
                SpawnedEnemies.RemoveAt(i);
                i--;
            }
        }
    }
    public virtual void RemoveEnemy(GameObject enemy)
    {
        SpawnedEnemies.Remove(enemy);
    }

    protected virtual UnityScript.Lang.Array SpawnPointPositions()
    {
        // Copies the current marker positions into a new array, so callers may change it freely,
        // as TeleportFarEnemies does when it adds a fallback point.
        UnityScript.Lang.Array temp = new UnityScript.Lang.Array();

        for (int i = 0; i < SpawnPoints.length; i++)
            temp.Add(((GameObject)SpawnPoints[i]).transform.position);

        return temp;
    }
    protected virtual void CreateSpawnPoints() {
        // Reseeding with the shared seed makes every peer that runs SetupHack with the same
        // geometry draw the same candidate points.
        UnityEngine.Random.seed = _seed;

        // Create first spawn point above the building
        GameObject NewSpawnPoint = SpawnManager.LocalSpawn(SpawnPoint, transform.position + new Vector3(0, _boundingBox.size.y, 0), Quaternion.identity);
        SpawnPoints.Add(NewSpawnPoint);


        // Caps the search at 100 tries, so a crowded or blocked area ends with fewer than 8 points
        // instead of looping forever.
        int iterations = 0; //For safety

        //Create other spawn points
        while (iterations < 100) {
            iterations++;

            //We try to spawn far for stealthy ungodly threats
            float minExtent = Mathf.Max(5, new Vector2(_boundingBox.extents.x, _boundingBox.extents.z).magnitude);
            // Example: horizontal extents (6, 8) give a magnitude of 10, so minExtent is 10. With
            // _hackRange 20, maxExtent is min(18, 30) = 18. If the hack range is small, minExtent
            // is pulled down to maxExtent so the Range call keeps its order.
            float maxExtent = Mathf.Min(_hackRange - 2, minExtent * 3);
            minExtent = ((maxExtent < minExtent) ? maxExtent : minExtent);

            // insideUnitCircle already has a length of at most 1, so the final distance from
            // _hackPoint can be anywhere up to maxExtent, including inside minExtent.
            Vector2 randPoint = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(minExtent, maxExtent);
            // Candidates are snapped to half-unit grid centers. For example, hack x 10.3 plus
            // offset 4.6 rounds to 15 and becomes 15.5.
            Vector3 positionToTest = new Vector3(Mathf.RoundToInt(_hackPoint.x + randPoint.x) + .5f, 0, Mathf.RoundToInt(_hackPoint.z + randPoint.y) + .5f);
            
            //Check whether the point is within plot
            if (_boundingBox.Contains(positionToTest)) {
                continue;
            }

            //Check whether the point is above ground
            RaycastHit info = new RaycastHit();
            // The sphere of radius 2 starts at y=500 and travels 497.9 units, so its center stops
            // at y=2.1 and its bottom at y=0.1. Colliders at ground level y=0 are not hit, and
            // anything above them rejects the point.
            Ray downRay = new Ray(positionToTest + (new Vector3(0, 500, 0)), Vector3.down);
            if (Physics.SphereCast(downRay, 2f, out info, 499.9f - 2f)) {
                continue;
            }

            //Check whether its too close to other spawn points
            bool tooClose = false;
            // Keeps points at least 7 units apart. The first point, above the roof, counts in this
            // check too.
            for (int i = 0; i < SpawnPoints.length; i++) {
                GameObject tempSpawnPoint = (GameObject)SpawnPoints[i];

                if (Vector3.Distance(tempSpawnPoint.transform.position, positionToTest) < 7) {
                    tooClose = true;
                    break;
                }
            }

            if (tooClose) {
                continue;
            }

            //If we got this far, then the point is valid
            GameObject newSpawnPoint = SpawnManager.LocalSpawn(SpawnPoint, positionToTest, Quaternion.identity);
            SpawnPoints.Add(newSpawnPoint);
			
			//Once we have at least 8 spawn points we're done
			if (SpawnPoints.length == 8) {
				break;
			}
		}

        // Tints each marker's Quad child with the building color and parents it to the building.
        // Each spawn point prefab must have a child named "Quad" with a renderer.
        for (int i = 0; i < SpawnPoints.length; i++) {
            GameObject go = (GameObject)SpawnPoints[i];

            /* change spawn point color */
            go.transform.Find("Quad").renderer.material.SetColor("_Color", getColor());

            go.transform.parent = this.transform;
        }
    }
    public virtual void StartHack (Vector3 point, float range, int attackingLinkViewID, int hackerViewID)
    {
        // Runs on the peer that starts the hack. It reads the hacker's loot-find affix total here,
        // because only this peer reads the inventory. Other peers receive the value as an RPC
        // argument.
        _hacker = PhotonView.Find(hackerViewID).transform;
        InventoryControl IC = (InventoryControl)_hacker.GetComponent(typeof(InventoryControl));
        _lootFind = IC.GetAffixTotal(Affix.LootFind);

        // Applies the hack locally first, then sends the same arguments to all other peers, so
        // each one creates its own spawn points from the shared seed.
        SetupHack(point, range, attackingLinkViewID, hackerViewID, _lootFind);

		photonView.RPC("SetupHack", PhotonTargets.Others, point, range, attackingLinkViewID, hackerViewID, _lootFind);

	}
	
    [RPC]
    protected virtual void SetupHack (Vector3 point, float range, int attackingLinkViewID, int hackerViewID, float lootFind)
    {
        _hackPoint = point;
        _hackRange = range;
        _lootFind = lootFind;
        // Resolves the attacking link and the hacker from their view ids. Both objects must exist
        // on this peer.
        _link = (LinkController)PhotonViewHelper.GetComponentOnViewID(attackingLinkViewID, typeof(LinkController));
        _hacker = PhotonView.Find(hackerViewID).transform;

        State = BuildingState.BeingHacked;

        // One ambient clip is chosen at random. With an empty array no sound plays.
        if (AmbientSounds.Length > 0)
            SoundManager.Play(audio, AmbientSounds[UnityEngine.Random.Range(0, AmbientSounds.Length)]);

        CreateSpawnPoints();
    }
    public virtual void CancelHack()
    {
        // Runs the cancel locally and on every other peer. Only the owner actually kills enemies,
        // since KillAllSpawnedEnemies returns early elsewhere.
        CancelHackRPC();
        photonView.RPC("CancelHackRPC", PhotonTargets.Others);
    }
    [RPC]
    protected virtual void CancelHackRPC() {
        // Clearing _hacker also stops SetupRequest from sending hack data to peers that join
        // later.
        _hacker = null;

        HaveSpawnedEnemies = false;

        KillAllSpawnedEnemies();

        State = BuildingState.Idle;

        EnemySpawnTimer = EnemySpawnTime - 0.5f;
        DestroySpawnPoints();
        // Stops the repeating teleport that KillEnemyPhaseRPC may have started.
        CancelInvoke("TeleportFarEnemies");
    }
    public virtual void KillEnemyPhase()
    {
        KillEnemyPhaseRPC();
        photonView.RPC("KillEnemyPhaseRPC", PhotonTargets.Others);
    }
	[RPC]
	protected virtual void KillEnemyPhaseRPC() {
        // Every peer enters EndingHack, so Update on each stops timed waves. Only the owner starts
        // the periodic teleport, which runs immediately and then every 10 seconds.
        State = BuildingState.EndingHack;

        if (!photonView.isMine)
            return;

        InvokeRepeating("TeleportFarEnemies", 0, 10);
	}
    public virtual void TeleportFarEnemies()
    {
        if (!photonView.isMine)
            return;

        // Enemies that wander too far from the hack during the ending phase are moved back, so the
        // remaining count can reach zero.
        for (int i = 0; i < SpawnedEnemies.length; i++) {
            GameObject TempEnemy = (GameObject)SpawnedEnemies[i];
            if (!TempEnemy)
                continue;

            float DistToHack = Vector2.Distance(new Vector2(TempEnemy.transform.position.x, TempEnemy.transform.position.z), new Vector2(_hackPoint.x, _hackPoint.z));
            // The distance is measured on the XZ plane. For example, with _hackRange 20 the limit
            // is 10 + 22 = 32 units.
            if (TempEnemy && DistToHack > 10 + 1.1f * _hackRange) {
                UnityScript.Lang.Array points = SpawnPointPositions();
                // With no spawn points, the building's own position is used as the only
                // destination.
                if (points.length == 0)
                    points.Add(transform.position);

                // The EnemyAI component may sit on the enemy object itself or on its parent.
                EnemyAI Enemy = (EnemyAI)TempEnemy.GetComponent("EnemyAI");
                if (!Enemy)
                    Enemy = (EnemyAI)TempEnemy.transform.parent.GetComponent("EnemyAI");

                // Enemies that are already dying are left where they are.
                if (Enemy.GetState() == EnemyAI.EnemyState.Dying)
                    continue;

                Enemy.UpdatePath();
                Vector3 TeleportSpot = (Vector3)points[UnityEngine.Random.Range(0, points.length)];

                // The enemy is deactivated before it moves, then EnemySpawner wakes it after 1.5
                // to 3 seconds. The wake runs locally and through the spawner's own PhotonView on
                // the other peers, with the same view id and delay.
                TempEnemy.active = false;
                Enemy.Teleport(TeleportSpot);
                TempEnemy.transform.rotation = Quaternion.identity;

                int viewID = ((PhotonView)TempEnemy.GetComponent(typeof(PhotonView))).viewID;
                float delay = UnityEngine.Random.Range(1.5f, 3f);
                EnemySpawner.instance.WakeEnemyAfterDelay(viewID, delay, new PhotonMessageInfo());
                ((PhotonView)EnemySpawner.instance.transform.GetComponent(typeof(PhotonView))).RPC("WakeEnemyAfterDelay", PhotonTargets.Others, viewID, delay);
            }
        }
    }
    public virtual void EndHack()
    {
        if (!photonView.isMine)
            return;

		// The link receives LootLevel times 30. For example, LootLevel 36 gives 1080.
		if (_link)
			_link.EndHack(LootLevel * 30);

		// Runs the ending locally, then on the other peers, so each copy plays the sound, removes
		// spawn points and runs Die.
		EndHackRPC();
		photonView.RPC("EndHackRPC", PhotonTargets.Others);
	}
    [RPC]
	protected virtual void EndHackRPC() {
        // Because this runs on every peer, Die and its loot drop also run on every peer, and loot
        // is spawned locally on each one.
        SoundManager.Play(audio, PrefabContainer.instance.getBuildingHackedSound());

        DestroySpawnPoints();
        CancelInvoke("TeleportFarEnemies");
		Die();
	}
	
    public virtual void Die()
    {
        // Thresholds add up. For example, LootLevel 300 grants ScriptKiddie, HD50, HD100 and
        // HD250.
        AchievementManager.instance.Achieve(AchievementIndex.ScriptKiddie);
        if (LootLevel >= 50)
            AchievementManager.instance.Achieve(AchievementIndex.HD50);
        if (LootLevel >= 100)
            AchievementManager.instance.Achieve(AchievementIndex.HD100);
        if (LootLevel >= 250)
            AchievementManager.instance.Achieve(AchievementIndex.HD250);
        if (LootLevel >= 400)
            AchievementManager.instance.Achieve(AchievementIndex.HD400);
        if (LootLevel >= 750)
            AchievementManager.instance.Achieve(AchievementIndex.HD750);
        if (LootLevel >= 1000)
            AchievementManager.instance.Achieve(AchievementIndex.HD1000);
        if (LootLevel >= 2000)
            AchievementManager.instance.Achieve(AchievementIndex.HD2000);
        if (LootLevel >= 3000)
            AchievementManager.instance.Achieve(AchievementIndex.HD3000);
        if (LootLevel >= 4000)
            AchievementManager.instance.Achieve(AchievementIndex.HD4000);
        if (LootLevel >= 5000)
            AchievementManager.instance.Achieve(AchievementIndex.HD5000);

        State = BuildingState.Dead;
        // Loot is dropped before the building is ghosted, while transform.position still gives the
        // drop center.
        DropLoot();
        GhostIntangible();
    }
    private void GhostIntangible()
    {
        // SetupBuildingFromNetwork calls this method directly for a building that was already
        // hacked, without going through Die, so the state is set here too.
        State = BuildingState.Dead; //In case of a building being destroyed remotely

        Component[] renderers = GetComponentsInChildren(typeof(Renderer), true);
        for (int mRend = 0, count = renderers.Length; mRend < count; mRend++) {
            // It's a bit slow to call GetComponentsInChildren and do this to all of the meshes, but it happens very infrequently (only when a building is destroyed)
            Renderer rend = (Renderer)renderers[mRend];
            // Renderers named Label1 and Label2 are hidden. Every other renderer, including
            // inactive ones, gets the hacked-building material.
            if (rend.transform.name == "Label1" || rend.transform.name == "Label2") {
                rend.gameObject.active = false;
            }
            else {
                rend.material = PrefabContainer.instance.getHackedBuildingMaterial();
            }
        }

        // Disabling every collider lets players and enemies pass through the husk.
        Component[] colliders = GetComponentsInChildren(typeof(Collider), true);
        for (int mColl = 0; mColl < colliders.Length; mColl++) {
            ((Collider)colliders[mColl]).enabled = false;
        }

		BuildingStatistics.instance.IncrementHackedBuildings();

		// Reverses the MakeUnwalkable call from CreateModularBuildingGeometry, using the same
		// _boundingBox.
		AStar.instance.MakeWalkable(_boundingBox);

        Component[] gameObs = GetComponentsInChildren(typeof(Transform), true);
        for (int mChild = 0; mChild < gameObs.Length; mChild++) {
            // Children tagged Temporary are destroyed as the building is ghosted. The building
            // itself is included in the search.
            if (gameObs[mChild].CompareTag("Temporary")) {
                Destroy(gameObs[mChild].gameObject);
			}
		}
	}

    public virtual int getLootLevel()
    {
        return LootLevel;
    }
    public virtual void setLootLevel(int value)
    {
        LootLevel = value;
    }
    public virtual string getName()
    {
        return Name;
    }
    public virtual void setName(string value)
    {
        Name = value;
    }
    public virtual UnityScript.Lang.Array getNameMeanings()
    {
        return _nameMeanings;
    }
    public virtual bool getNameIsPlural()
    {
        return _nameIsPlural;
    }
    public virtual Color getColor()
    {
        return BuildingColor;
    }
    public virtual int getEnemiesRemaining()
    {
        // Counts enemies that are alive now plus those still queued. Update's ending phase waits
        // for this sum to reach zero.
        return SpawnedEnemies.length + EnemiesWaitingToSpawn;
    }
    public virtual float getMinHackTime()
    {
        return 20f;
    }
    public virtual BuildingType getBuildingType()
    {
        return _buildingType;
    }
    /// <summary>
    /// Only an idle building can be hacked. Buildings that are being hacked, ending a hack or dead
    /// all return false.
    /// </summary>
    public virtual bool canBeHacked()
    {
        return (State == BuildingState.Idle);
    }

    protected virtual void DropLoot()
    {
        // lower loot count
        float[] chances = { 5f, 2f, 1f };
        // The count is 1 plus the value Randomizer.Choose returns for the weights {5, 2, 1}.
        int num_loots = 1 +	Randomizer.Choose(chances);

        //we get two more loot drops from the EndBuildingManager
        if (this is EndBuildingManager)
            num_loots += 2;

        int lootLevel = LootLevel;

        for (int i = 0; i < num_loots; i++) {
            // Each drop spawns 1 unit above the building's position and up to 2 units off it
            // horizontally. Each gets the hacker's loot find and the building's LootLevel.
            Vector2 random = 2 * UnityEngine.Random.insideUnitCircle;
            GameObject loot = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), transform.position + Vector3.up + random.x * Vector3.forward + random.y * Vector3.right, Quaternion.identity);
            LootCubeManager LCM = (LootCubeManager)loot.GetComponent(typeof(LootCubeManager));
            LCM.SetLootFind(_lootFind, lootLevel);
        }
	}

    public virtual void CreateRectBuildingGeometry(Rect rect)
    {
		// The plot rect is stored on every peer, because SetupRequest sends it to peers that join
		// later.
		_plotRect = rect;

		//Only gets run once per building (ignore if building already has geometry)
		if (photonView.isMine) {
            // Only the owner rolls a seed and builds here. Other copies build in
            // SetupBuildingFromNetwork from the seed the owner sends.
            _seed = UnityEngine.Random.Range(-100000, 100000);

			UnityEngine.Random.seed = _seed;
			CreateRectBuildingGeometryAfterSeed(rect);
		}
	}

    public virtual void CreateRectBuildingGeometryAfterSeed(Rect rect)
    {
        // Randomize must run first: it draws the type, color and name from the freshly seeded
        // generator, and later draws depend on how many it consumed.
        Randomize();

        // Example for a 20 by 30 plot: xranges = (1, 3), zranges = (max(5, 20 - 9), 20) = (11,
        // 20), and yranges = (8, 10 to 50). These go into CreateModularBuildingGeometry as the
        // component count, the x scales and the y scales, in that order.
        Vector2 xranges = new Vector2(1, Mathf.Max(1, Mathf.Round(.15f * Mathf.Min(rect.width, rect.height))));
        Vector2 zranges = new Vector2(Mathf.Max(5, rect.width - xranges.y * 3), rect.width);
        Vector2 yranges = new Vector2(8, UnityEngine.Random.Range(.5f, 2.5f) * Mathf.Min(rect.width, rect.height));

        if (this is EndBuildingManager) {
            yranges = new Vector2(100, 150);
        }
        else if (this is StoreBuilding) {
            yranges = new Vector2(20, 25);
        }

        // For the 20 by 30 plot this gives (21, 30), passed as the z scale range. The Vector3's
        // zero z is dropped when it becomes the Vector2 parameter.
        Vector3 bounds = new Vector3(Mathf.Max(5, rect.height - xranges.y * 3), rect.height);

        CreateModularBuildingGeometry(xranges, zranges, yranges, bounds);

        // Colors are drawn again now that the components exist, so their renderers get tinted too.
        // EndBuildingManager keeps the tint from Randomize.
        if (this.GetType() != typeof(EndBuildingManager))
            ColorizeBuilding();

        //Merge the finished product into a single mesh (this does merge our infoterminal buttons too)
        //building will not be updated after this call (no more colorizing)
        MeshMerger mergeScript = (MeshMerger)transform.GetComponent(typeof(MeshMerger));
        if (mergeScript)
            mergeScript.enabled = true;
    }
    protected virtual void GetBuildingSettings()
    {
        // Sent from Start on non-owning copies. The master client answers through SetupRequest.
        photonView.RPC("SetupRequest", PhotonTargets.MasterClient);
    }
    [RPC]
    public virtual void SetupRequest(PhotonMessageInfo info)
    {
        // Only a master client that owns the building replies. The reply goes just to the
        // requesting peer, identified by info.sender.
        if (photonView.isMine) {
            bool hackFinished = false;
            if (State == BuildingState.Dead)
                hackFinished = true;

            photonView.RPC("SetupBuildingFromNetwork", info.sender, _seed, _plotRect, hackFinished);

            // If a hack is in progress, the new peer also gets SetupHack with the current state,
            // so it builds the same spawn points.
            if (_hacker)
                photonView.RPC("SetupHack", info.sender, _hackPoint, _hackRange, PhotonViewHelper.GetViewID(_link.transform), PhotonViewHelper.GetViewID(_hacker), _lootFind);
        }
    }
    [RPC]
    public virtual void SetupBuildingFromNetwork(int seed, Rect rect, bool hasBeenHacked)
    {
        _seed = seed;
        _plotRect = rect;

        // Reseeding before the same build call reproduces the owner's type, name, color and
        // geometry on this peer.
        UnityEngine.Random.seed = _seed;
        this.CreateRectBuildingGeometryAfterSeed(rect);

        // A building that was already hacked is ghosted straight away, without dropping loot or
        // granting achievements.
        if (hasBeenHacked)
            GhostIntangible();
    }

    protected virtual float[] BuildingComponentChances()
    {
        // Weights for picking a BuildingComponents index. Subclasses can override them. The third
        // index has weight 0 here.
        float[] chances = { 5f, 1f, 0 };
        return chances;
    }

    protected virtual void CreateModularBuildingGeometry(Vector2 numChildren, Vector2 xcoords, Vector2 ycoords, Vector2 zcoords)
	{
        //Always let X be the smaller value and Y the bigger one
        xcoords.y = Mathf.Max(xcoords.x, xcoords.y);
        // A random 0 to 2 is added to the top of the y range, so heights can exceed the computed
        // maximum slightly.
        ycoords.y = Mathf.Max(ycoords.x, ycoords.y);
        ycoords.y = ycoords.y + UnityEngine.Random.Range(0, 3);
        zcoords.y = Mathf.Max(zcoords.x, zcoords.y);

		// Randomize the number of components for towers
		int num_components = (int)UnityEngine.Random.Range(numChildren.x, numChildren.y + 1);

		// If the smallest x or z scale is below half the count, one component is dropped. For
		// example, minima 11 and 21 give a limit of 22, so a count of 2 or 3 becomes 1 or 2.
		if (num_components >= 2 && num_components < 2 * Mathf.Min(xcoords.x, zcoords.x)) {
			num_components--;
		}
        
		// Each component has a chance to be a cylinder
		float[] componentChances = BuildingComponentChances();

		for (int i = 0; i < num_components; i++) {
			int component_choice = Randomizer.Choose (componentChances);

			// Choose only the cube components when there's less than 2 buildingComponent prefabs
			if (BuildingComponents.Length < 2) {
				// With fewer than 2 prefabs listed, index 0 is forced so the array lookup stays in
				// range.
				component_choice = 0;
			}

			string prefab = BuildingComponents [component_choice];

			GameObject component = SpawnManager.LocalSpawn(prefab, transform.position, Quaternion.identity);
			component.transform.parent = transform;
		}

		// These tables record each scale already used per axis. Each component then tries to avoid
		// a value equal to or one away from a used one.
		Hashtable x_distribution = new Hashtable();
		Hashtable y_distribution = new Hashtable();
		Hashtable z_distribution = new Hashtable();

        Bounds boundingBox = new Bounds(transform.position, Vector3.zero);
        // This also returns the building's own transform and any earlier children, such as an info
        // terminal, so the loop skips only the root.
        Component[] allChildren = GetComponentsInChildren(typeof(Transform));
		
		for (int i = 0; i < allChildren.Length; i++ ) {
			Transform child = (Transform)allChildren[i];
			
			if (child == transform) {
				continue;
			}
			
			int x_scaling_factor = 1; 
			int[] xShuffled = Randomizer.CreateShuffledListFromVector2(xcoords);
			for (int j = 0; j < xShuffled.Length; j++) {
				// Tries the shuffled integers in order and stops at the first one whose neighbors
				// are unused. If none qualifies, the last value tried is kept.
				x_scaling_factor = xShuffled[j];
				if (!x_distribution.ContainsKey(x_scaling_factor) &&
				    !x_distribution.ContainsKey(x_scaling_factor - 1) &&
				    !x_distribution.ContainsKey(x_scaling_factor + 1)) {
					break;
				}
			}
			
			if (!x_distribution.ContainsKey(x_scaling_factor))
				x_distribution.Add(x_scaling_factor, 1);
			
			int y_scaling_factor = 1;
			int[] yShuffled = Randomizer.CreateShuffledListFromVector2(ycoords);
			for (int j = 0; j < yShuffled.Length; j++) {
				y_scaling_factor = yShuffled[j];
				if (!y_distribution.ContainsKey(y_scaling_factor) &&
				    !y_distribution.ContainsKey(y_scaling_factor - 1) &&
				    !y_distribution.ContainsKey(y_scaling_factor + 1)) {
					break;
				}
			}
			
			if (!y_distribution.ContainsKey(y_scaling_factor))
				y_distribution.Add(y_scaling_factor, 1);
			
			int z_scaling_factor = 1;
			int[] zShuffled = Randomizer.CreateShuffledListFromVector2(zcoords);
			for (int j = 0; j < zShuffled.Length; j++) {
				z_scaling_factor = zShuffled[j];
				if (!z_distribution.ContainsKey(z_scaling_factor) &&
				    !z_distribution.ContainsKey(z_scaling_factor - 1) &&
				    !z_distribution.ContainsKey(z_scaling_factor + 1)) {
					break;
				}
			}
			
			if (!z_distribution.ContainsKey(z_scaling_factor))
				z_distribution.Add(z_scaling_factor, 1);
			
			if (child.name == "BuildingComponentCylinder(Clone)") {
				
				// Integer truncation halves cylinder height. For example, a y scale of 9 becomes
				// 4.
				y_scaling_factor = (int)(y_scaling_factor*0.5f);		// slim down cylinders
			}
			
			child.localScale = new Vector3(x_scaling_factor, y_scaling_factor, z_scaling_factor);
			
			// The y position is set in world space. A unit-height component scaled by y gets its
			// base just above y=0.
			float yOffset = y_scaling_factor*0.5f+0.001f;
			child.position = new Vector3(child.position.x, yOffset, child.position.z);
			
			if (child.name == "BuildingComponentCylinder(Clone)") {	// lift up cylinders for nice appearance
				// For a mesh 2 units tall at scale 1, such as Unity's cylinder primitive, a center
				// at y_scale puts its base on the ground.
				child.position = new Vector3(child.position.x, y_scaling_factor + 0.001f, child.position.z);
			}
			
			// x_scaling_factor/2 is integer division. Example: scale 4 at building x 10 gives 2 +
			// 10 = 12, a whole number, so the component shifts 0.5 and its edges move from 8 and
			// 12 to 8.5 and 12.5.
			if ((x_scaling_factor % 2 == 0 && (x_scaling_factor/2 + transform.position.x) % 1 == 0) ||  (x_scaling_factor % 2 == 1 && (x_scaling_factor/2 + transform.position.x) % 1 != 0)) {
				child.position = new Vector3(child.position.x + 0.5f, child.position.y, child.position.z);
			}
			if ((z_scaling_factor % 2 == 0 && (z_scaling_factor/2 + transform.position.z) % 1 == 0) ||  (z_scaling_factor % 2 == 1 && (z_scaling_factor/2 + transform.position.z) % 1 != 0)) {
				child.position = new Vector3(child.position.x, child.position.y, child.position.z + 0.5f);
			}
			
			// The bounds start at the building origin with zero size, then grow to cover each
			// component's renderer and its child renderers.
			if (child.renderer)
				boundingBox.Encapsulate(child.renderer.bounds);
			
			Component[] renderers = child.GetComponentsInChildren(typeof(Renderer));
			for ( int j = 0, j_max = renderers.Length; j < j_max; ++j )
				boundingBox.Encapsulate(((Renderer)renderers[j]).bounds);
        }
		
		_boundingBox = boundingBox;
		// Geometry built here marks its area unwalkable, and GhostIntangible makes it walkable
		// again when the building is hacked.
		AStar.instance.MakeUnwalkable(_boundingBox);		// tell A* library that area bounded by building is not walkable

        if (this is StoreBuilding)
            LootLevel = UnityEngine.Random.Range(200, 400);
        else if (this is EndBuildingManager)
            LootLevel = 500;
		else if (this is TutorialBuilding)
			LootLevel = 1;
        else {
            // Only buildings that are not store, end or tutorial buildings get an info terminal.
            // Their LootLevel comes from volume.
            AddInfoTerminal(boundingBox);

            // Example: a 10 by 30 by 12 box gives 3600 / 100 = 36. The result is clamped to the
            // range 1 to 450.
            LootLevel = (int)(((boundingBox.size.x) * (boundingBox.size.y) * (boundingBox.size.z)) / 100);
            LootLevel = Mathf.Max(1, LootLevel);
            LootLevel = Mathf.Min(LootLevel, 450);
        }
        // The difficulty increase is added for every building kind, on top of the fixed or
        // volume-based value.
        LootLevel += DifficultyManager.instance.GetHackDifficultyIncrease();
	}

    protected virtual void AddInfoTerminal(Bounds BoundingBox)
    {
        //Instantiate the info terminal on a random side of the building
        Vector3 spawnPos = transform.position;
        // The terminal sits at height 1, on the face picked below and level with the building's
        // center on the other horizontal axis.
        spawnPos.y = 1;
        Quaternion spawnRot = Quaternion.identity;

        int randomSide = UnityEngine.Random.Range(0, 4);
        switch (randomSide) {
            case 0:
                spawnPos.x = BoundingBox.min.x;
                break;

            case 1:
                spawnPos.x = BoundingBox.max.x;
                break;

            case 2:
                spawnPos.z = BoundingBox.min.z;
                // Terminals on the z faces are turned 90 degrees about y to line up with those
                // faces.
                spawnRot.eulerAngles = new Vector3(0, 90, 0);
                break;

            case 3:
                spawnPos.z = BoundingBox.max.z;
                spawnRot.eulerAngles = new Vector3(0, 90, 0);
                break;
        }


        // The terminal is instantiated directly rather than through SpawnManager, then parented so
        // it merges with the building mesh.
        GameObject newInfoTerminal = (GameObject)UnityEngine.Object.Instantiate(InfoTerminal, spawnPos, spawnRot);
        newInfoTerminal.transform.parent = transform;
    }
    protected virtual void Randomize()
    {
		// The int overload excludes 6, so Swarm, the seventh member, is never rolled here.
		_buildingType = (BuildingType)UnityEngine.Random.Range(0, 6);
        ColorizeBuilding();
        RandomName ();
    }
    protected virtual void ColorizeBuilding()
    {
		// Each type keeps two channels fixed and draws the third from 0 to 0.85. Swarm, like Tech,
		// falls through to the default.
		switch (_buildingType) {

			case BuildingType.Weapons:			// Red
				BuildingColor = new Color(1, UnityEngine.Random.Range(0, .85f), 0, 1);
				break;
			case BuildingType.Bank:				// Green
				BuildingColor = new Color(UnityEngine.Random.Range(0, .85f), 1, 0, 1);
				break;
			case BuildingType.Country:			// Magenta
				BuildingColor = new Color(1, 0, UnityEngine.Random.Range(0, .85f), 1);
				break;
			case BuildingType.Space:			// Violet
				BuildingColor = new Color(UnityEngine.Random.Range(0, .85f), 0, 1, 1);
				break;
			case BuildingType.Biology:			// Spring Green
				BuildingColor = new Color(0, 1, UnityEngine.Random.Range(0, .85f), 1);
				break;
			default /* BuildingType.Tech */:	// Azure
				BuildingColor = new Color(0, UnityEngine.Random.Range(0, .85f), 1, 1);
				break;
		}

        // On certain calendar days, a seasonal palette replaces the type color and uses extra
        // random draws.
        if (DateTime.Today.Month == 10 && DateTime.Today.Day >= 28 && DateTime.Today.Day <= 31) {
            BuildingColor = new Color(UnityEngine.Random.Range(0.75f, 1.0f), UnityEngine.Random.Range(0.35f, 0.60f), UnityEngine.Random.Range(0.0f, 0.20f), 1.0f);
        } else if (DateTime.Today.Month == 12 && DateTime.Today.Day >= 21 && DateTime.Today.Day <= 28) {
            int r = UnityEngine.Random.Range(0, 2);
            switch (r) {
                case 0:
                    BuildingColor = new Color(0, 1, UnityEngine.Random.Range(0, .1f));
                    break;
                case 1:
                    BuildingColor = new Color(1, 0, UnityEngine.Random.Range(0, .1f));
                    break;
            }
        }



		// Buildings are drawn at 25% alpha. With photosensitive mode on, the color instead becomes
		// opaque and dimmed to 20% of each channel.
		BuildingColor.a = .25f;

        Color mCubeColor = BuildingColor;
        if (PlayerPrefsX.GetBool("Photosensitive Mode", false))
			mCubeColor = new Color(BuildingColor.r * .2f, BuildingColor.g * .2f, BuildingColor.b * .2f, 1);

		Component[] renderers = GetComponentsInChildren(typeof(Renderer));
		for (int i = 0; i < renderers.Length; i++) {
            // Renderers named LootCube(Clone) keep their own color.
            if (((Renderer)renderers[i]).transform.name == "LootCube(Clone)")
                continue;

			((Renderer)renderers[i]).material.color = mCubeColor;
		}
	}
    protected virtual void RandomName()
    {
        // get first names, second names and last names
        UnityScript.Lang.Array names_1   = CreateNamePrefixes();
        UnityScript.Lang.Array names_2   = CreateNameSuffixes();
        UnityScript.Lang.Array names_3   = CreateNameSecondWords();
        UnityScript.Lang.Array names_4   = CreateNamePostfixes();

        UnityScript.Lang.Array meanings = new UnityScript.Lang.Array();

        //Build a random name by selecting a first name, a second name and a last name.
        //Also concatenate the meanings of the names so that they can later add additional meanings.
        string name = string.Empty;

		// One entry is drawn from each list, and each text is appended in order. Some second words
		// are empty, so some names have only three parts.
		NameMeaning randomFirstName = (NameMeaning)names_1 [UnityEngine.Random.Range (0, names_1.length)];
		name += randomFirstName.text;
		meanings = meanings.Concat (randomFirstName.meanings);

		NameMeaning randomSecondName = (NameMeaning)names_2 [UnityEngine.Random.Range (0, names_2.length)];
		name += randomSecondName.text;
		meanings = meanings.Concat (randomSecondName.meanings);

		NameMeaning randomThirdName = (NameMeaning)names_3 [UnityEngine.Random.Range (0, names_3.length)];
		name += randomThirdName.text;
		meanings = meanings.Concat (randomThirdName.meanings);

		NameMeaning randomLastName = (NameMeaning)names_4 [UnityEngine.Random.Range (0, names_4.length)];
		name += randomLastName.text;
		meanings = meanings.Concat (randomLastName.meanings);
		// Only the last part decides plurality, and only by setting the flag to true.
		if (randomLastName.plural)
			_nameIsPlural = true;

        Name = name;

        // A 1-in-50 roll. For types with listed override names, values 0 and up replace the
        // generated name with a fixed one. Other rolls keep the generated name.
        int easterEgg = UnityEngine.Random.Range(0, 50);

        switch(_buildingType)
        {
            case BuildingType.Weapons:
                // Each type appends its own meaning after the part meanings. Space has no override
                // name.
                meanings.Add(Meaning.weapons);
                if (easterEgg == 0)
                    Name = "Greyvolt Holdings";
                else if (easterEgg == 1)
                    Name = "Ironhail Syndicate";
                else if (easterEgg == 2)
                    Name = "Brightlance Arms";
                else if (easterEgg == 3)
                    Name = "Quillfire Ordnance";
                break;

            case BuildingType.Bank:
                meanings.Add(Meaning.bank);
                if (easterEgg == 0)
                    Name = "Silverledger Trust";
                break;

            case BuildingType.Country:
                meanings.Add(Meaning.country);
                if (easterEgg == 0)
                    Name = "Pelagic Maritime Operations";
                break;

            case BuildingType.Space:
                meanings.Add(Meaning.space);
                break;

            case BuildingType.Biology:
                meanings.Add(Meaning.biology);
                if (easterEgg == 0)
                    Name = "Greenhelix Labs";
                else if (easterEgg == 1)
                    Name = "Made in DNA";
                break;

            case BuildingType.Swarm:
                meanings.Add(Meaning.nothing);
                if (easterEgg == 0)
                    Name = "Hivemark Collective";
                break;

            default: // tech
                meanings.Add(Meaning.tech);
                if (easterEgg == 0)
                    Name = "Steelmind Automata";
                else if (easterEgg == 1)
                    Name = "Channel 4047 - Black Ice";
                else if (easterEgg == 2)
                    Name = "Cogwheel Synthetics";
                break;
        }

        _nameMeanings = meanings;
        // The GameObject is renamed to match, so the building name also shows in the scene
        // hierarchy.
        this.gameObject.name = Name;
    }
    protected virtual UnityScript.Lang.Array CreateNamePrefixes()
    {
        UnityScript.Lang.Array names = new UnityScript.Lang.Array();

        // Universal Prefixes
        names.Add(new NameMeaning("X-", Meaning.nothing));
        names.Add(new NameMeaning("Power", Meaning.nothing));
        names.Add(new NameMeaning("Bacon", Meaning.nothing));
        names.Add(new NameMeaning("Blade", Meaning.nothing));
        names.Add(new NameMeaning("Laser", Meaning.nothing));
        names.Add(new NameMeaning("Mega", Meaning.nothing));
        names.Add(new NameMeaning("Ultra", Meaning.nothing));
        names.Add(new NameMeaning("Ultro", Meaning.nothing));
        names.Add(new NameMeaning("Omni", Meaning.nothing));
        names.Add(new NameMeaning("Globo", Meaning.nothing));
        names.Add(new NameMeaning("Nano", Meaning.nothing));
        names.Add(new NameMeaning("Micro", Meaning.nothing));
        names.Add(new NameMeaning("Quantum", Meaning.nothing));

        if (_buildingType == BuildingType.Space) {
            names.Add(new NameMeaning("Lunar", Meaning.space));
            names.Add(new NameMeaning("Solar", Meaning.space));
            names.Add(new NameMeaning("Jupiter", Meaning.space));
            names.Add(new NameMeaning("Cosmo", Meaning.space));
            names.Add(new NameMeaning("Taiko", Meaning.space));
            names.Add(new NameMeaning("Astro", Meaning.space));
            names.Add(new NameMeaning("Weyland", Meaning.space));
            names.Add(new NameMeaning("Orbito", Meaning.space));
            names.Add(new NameMeaning("Aero", Meaning.space));
        }

        if (_buildingType == BuildingType.Weapons) {
            names.Add(new NameMeaning("Zorg", Meaning.weapons));
            names.Add(new NameMeaning("Jaeger", Meaning.weapons));
            names.Add(new NameMeaning("Dyna", Meaning.weapons));
            names.Add(new NameMeaning("Axis", Meaning.weapons));
            names.Add(new NameMeaning("Battle", Meaning.weapons));
        }

        if (_buildingType == BuildingType.Country) {
            names.Add(new NameMeaning("Ameri", Meaning.country));
            names.Add(new NameMeaning("Sino", Meaning.country));
            names.Add(new NameMeaning("Euro", Meaning.country));
            names.Add(new NameMeaning("Mexi", Meaning.country));
            names.Add(new NameMeaning("Gov", Meaning.country));
            names.Add(new NameMeaning("Cosmo", Meaning.country));
            names.Add(new NameMeaning("Taiko", Meaning.country));
            names.Add(new NameMeaning("Axis", Meaning.country));
        }

        if (_buildingType == BuildingType.Tech) {
            names.Add(new NameMeaning("Jaeger", Meaning.tech));
            names.Add(new NameMeaning("Cyber", Meaning.tech));
            names.Add(new NameMeaning("Spider", Meaning.tech));
            names.Add(new NameMeaning("Bit", Meaning.tech));
            names.Add(new NameMeaning("Mono", Meaning.tech));
            names.Add(new NameMeaning("Exo", Meaning.tech));
            names.Add(new NameMeaning("Aero", Meaning.tech));
            names.Add(new NameMeaning("Codex", Meaning.tech));
            names.Add(new NameMeaning("Lizzip", Meaning.tech));
        }

        if (_buildingType == BuildingType.Biology) {
            names.Add(new NameMeaning("Kaiju", Meaning.biology));
            names.Add(new NameMeaning("Bio", Meaning.biology));
            names.Add(new NameMeaning("Agri", Meaning.biology));
            names.Add(new NameMeaning("Hive", Meaning.biology));
            names.Add(new NameMeaning("Dream", Meaning.biology));
            names.Add(new NameMeaning("Endo", Meaning.biology));
            names.Add(new NameMeaning("Soma", Meaning.biology));
            names.Add(new NameMeaning("Narco", Meaning.biology));
            names.Add(new NameMeaning("Nap", Meaning.biology));
        }

        if (_buildingType == BuildingType.Bank) {
            names.Add(new NameMeaning("Euro", Meaning.bank));
            names.Add(new NameMeaning("Yen", Meaning.bank));
            names.Add(new NameMeaning("Black", Meaning.bank));
        }

        names.Add(new NameMeaning("News", Meaning.nothing));

        return names;
    }
    protected virtual UnityScript.Lang.Array CreateNameSuffixes()
    {
        UnityScript.Lang.Array names = new UnityScript.Lang.Array();

        // Common suffixes come first, type-specific ones in the middle, and more common ones at
        // the end.
        names.Add(new NameMeaning("corp", Meaning.nothing));
        names.Add(new NameMeaning("korp", Meaning.nothing));
        names.Add(new NameMeaning("fist", Meaning.nothing));
        names.Add(new NameMeaning("hand", Meaning.nothing));

        if (_buildingType == BuildingType.Weapons)
            names.Add(new NameMeaning("dyne", Meaning.weapons));

        if (_buildingType == BuildingType.Country) {
            names.Add(new NameMeaning("mex", Meaning.country));
            names.Add(new NameMeaning("people", Meaning.country));
        }

        if (_buildingType == BuildingType.Tech) {
            names.Add(new NameMeaning("soft", Meaning.tech));
            names.Add(new NameMeaning("chips", Meaning.tech));
            names.Add(new NameMeaning("tech", Meaning.tech));
            names.Add(new NameMeaning("mech", Meaning.tech));
            names.Add(new NameMeaning("tex", Meaning.tech));
            names.Add(new NameMeaning("wire", Meaning.tech));
            names.Add(new NameMeaning("tron", Meaning.tech));
            names.Add(new NameMeaning("bot", Meaning.tech));
        }

        if (_buildingType == BuildingType.Biology) {
            names.Add(new NameMeaning("chem", Meaning.biology));
            names.Add(new NameMeaning("gen", Meaning.biology));
            names.Add(new NameMeaning("mind", Meaning.biology));
            names.Add(new NameMeaning("people", Meaning.biology));
            names.Add(new NameMeaning("brain", Meaning.biology));
            names.Add(new NameMeaning("pharm", Meaning.biology));
        }

        names.Add(new NameMeaning("cloud", Meaning.nothing));
        names.Add(new NameMeaning("gate", Meaning.nothing));
        names.Add(new NameMeaning("tel", Meaning.nothing));
        names.Add(new NameMeaning("com", Meaning.nothing));
        names.Add(new NameMeaning("eye", Meaning.nothing));
        names.Add(new NameMeaning("ite", Meaning.nothing));
        names.Add(new NameMeaning("ons", Meaning.nothing));
        names.Add(new NameMeaning("ium", Meaning.nothing));

        return names;
    }
    protected virtual UnityScript.Lang.Array CreateNameSecondWords()
    {
        UnityScript.Lang.Array names = new UnityScript.Lang.Array();

        // nonething - no second word required!
        names.Add(new NameMeaning(string.Empty, Meaning.nothing));
        names.Add(new NameMeaning(" Dynamics", Meaning.nothing));
        names.Add(new NameMeaning(" Mechanics", Meaning.nothing));
        names.Add(new NameMeaning(" Hardware", Meaning.nothing));
        names.Add(new NameMeaning(" Tracking", Meaning.nothing));

        if (_buildingType == BuildingType.Weapons) {
            names.Add(new NameMeaning(" Munitions", Meaning.weapons));
            names.Add(new NameMeaning(" Defense", Meaning.weapons));
            names.Add(new NameMeaning(" Military", Meaning.weapons));
            // This entry carries two meanings, so a weapons building can also gain the tech
            // meaning.
            names.Add(new NameMeaning(" Hardware", Meaning.weapons, Meaning.tech));
        }

        if (_buildingType == BuildingType.Tech) {
            names.Add(new NameMeaning(" Software", Meaning.tech));
            names.Add(new NameMeaning(" Chips", Meaning.tech));
            names.Add(new NameMeaning(" Silicon", Meaning.tech));
            names.Add(new NameMeaning(" Wetware", Meaning.tech));
        }

        if (_buildingType == BuildingType.Biology) {
            names.Add(new NameMeaning(" Genesis", Meaning.biology));
            names.Add(new NameMeaning(" Wetware", Meaning.biology));
        }

        return names;
    }
    protected virtual UnityScript.Lang.Array CreateNamePostfixes()
    {
        UnityScript.Lang.Array names = new UnityScript.Lang.Array();

        // Entries built with true make the whole name count as plural in getNameIsPlural.
        names.Add(new NameMeaning(" Inc", Meaning.nothing, true));
        names.Add(new NameMeaning(" LLC", Meaning.nothing));
        names.Add(new NameMeaning(" Incorporated", Meaning.nothing, true));
        names.Add(new NameMeaning(" Firm", Meaning.nothing));
        names.Add(new NameMeaning(" Industries", Meaning.nothing, true));
        names.Add(new NameMeaning(" Entity", Meaning.nothing));
        names.Add(new NameMeaning(" Division", Meaning.nothing));
        names.Add(new NameMeaning(" Group", Meaning.nothing));
        names.Add(new NameMeaning(" GmbH", Meaning.nothing));
        names.Add(new NameMeaning(" Arcology", Meaning.nothing));
        names.Add(new NameMeaning(" Zaibatsu", Meaning.nothing));

        if (_buildingType == BuildingType.Weapons) {
            names.Add(new NameMeaning(" Security", Meaning.weapons, true));
            names.Add(new NameMeaning(" PMC", Meaning.weapons));
            names.Add(new NameMeaning(" Strikeforce", Meaning.weapons));
        }

        if (_buildingType == BuildingType.Bank) {
            names.Add(new NameMeaning(" Bank", Meaning.bank));
            names.Add(new NameMeaning(" Securities", Meaning.bank, true));
            names.Add(new NameMeaning(" Exchange", Meaning.bank));
        }

        return names;
    }
}
