/*
 * Building variant that puts a loot cube on its roof and measures its own footprint.
 * CreateRectBuildingGeometry centers the building on its plot, measures the children named
 * BuildingComponent, blocks that area for pathfinding and sets the loot level. Only on the owning
 * client does it then pick and apply a random seed. CreateRectBuildingGeometryAfterSeed repeats
 * the measuring without the seed step. Start spawns the cube above the measured height, and Die
 * removes it.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class JumpBuildingManager : BuildingManager
{
    public GameObject cube;

    public override void Start()
    {
        var position = transform.position;
        // The cube height comes from _boundingBox, so one of the geometry methods must have run
        // before Start. The cube is spawned before base.Start runs.
        var cubePosition = new Vector3(position.x, _boundingBox.size.y + 1,
            position.z);
        cube = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), cubePosition, Quaternion.identity);
        var component = (LootCubeManager) cube.GetComponent(typeof (LootCubeManager));
        component.SetRarity(RarityType.Uncommon, 25);
        component.DontDie();
        cube.transform.parent = transform;
        base.Start();
    }

    public override void CreateRectBuildingGeometry(Rect rect)
    {
        transform.position = new Vector3(rect.center.x, 0.001f, rect.center.y);
        // A center whose x is an exact multiple of 2 moves by 0.5, so 40 becomes 40.5, while 41 or
        // 40.5 stay where they are; z gets the same treatment below.
        if (transform.position.x%2.0 == 0.0)
        {
            var position = this.transform.position;
            position.x += 0.5f;
            transform.position = position;
        }
        if (transform.position.z%2.0 == 0.0)
        {
            var position = this.transform.position;
            position.z += 0.5f;
            transform.position = position;
        }
        // Starts from a zero-size box at the building's position, so the result always contains
        // that point even if no child matches.
        var bounds = new Bounds(transform.position, Vector3.zero);
        var componentsInChildren = GetComponentsInChildren(typeof (Transform));
        var index = 0;
        var length = componentsInChildren.Length;
        while (index < length)
        {
            var component = componentsInChildren[index];
            if (!(component == transform) &&
                component.name == "BuildingComponent")
            {
                bounds.Encapsulate(component.renderer.bounds);
            }
            ++index;
        }
        _boundingBox = bounds;
        AStar.instance.MakeUnwalkable(_boundingBox);
        LootLevel = 50;
        // The loot level is a base of 50 plus the current difficulty increase.
        LootLevel += DifficultyManager.instance.GetHackDifficultyIncrease();
        _plotRect = rect;
        // Non-owners stop here, before drawing a seed, randomizing or coloring.
        if (!photonView.isMine)
            return;
        // Seeding UnityEngine.Random with a value from -10000 to 9999 makes the Randomize and
        // ColorizeBuilding draws that follow repeat for the same _seed.
        _seed = UnityEngine.Random.Range(-10000, 10000);
        UnityEngine.Random.seed = _seed;
        Randomize();
        ColorizeBuilding();
    }

    /// <summary>
    /// Measures the same way as above, but with no even-coordinate shift, no new seed and no
    /// ownership check. Randomize and ColorizeBuilding draw from whatever state UnityEngine.Random
    /// is in.
    /// </summary>
    public override void CreateRectBuildingGeometryAfterSeed(Rect rect)
    {
        transform.position = new Vector3(rect.center.x, 0.001f, rect.center.y);
        var bounds = new Bounds(transform.position, Vector3.zero);
        var componentsInChildren = GetComponentsInChildren(typeof (Transform));
        var index = 0;
        var length = componentsInChildren.Length;
        while (index < length)
        {
            var component = componentsInChildren[index];
            if (!(component == transform) &&
                component.name == "BuildingComponent")
            {
                bounds.Encapsulate(component.renderer.bounds);
            }
            ++index;
        }
        _boundingBox = bounds;
        AStar.instance.MakeUnwalkable(_boundingBox);
        LootLevel = 50;
        LootLevel += DifficultyManager.instance.GetHackDifficultyIncrease();
        _plotRect = rect;
        Randomize();
        ColorizeBuilding();
    }

    public override void Die()
    {
        // The cube may already be gone, so it is destroyed only if it still exists.
        if (cube)
            Destroy(cube.gameObject);
        base.Die();
    }
}
