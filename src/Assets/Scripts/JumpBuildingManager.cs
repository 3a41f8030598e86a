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
        var position1 = new Vector3(position.x, _boundingBox.size.y + 1,
            position.z);
        cube = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), position1, Quaternion.identity);
        var component = (LootCubeManager) cube.GetComponent(typeof (LootCubeManager));
        component.SetRarity(RarityType.Uncommon, 25);
        component.DontDie();
        cube.transform.parent = transform;
        base.Start();
    }

    public override void CreateRectBuildingGeometry(Rect rect)
    {
        transform.position = new Vector3(rect.center.x, 0.001f, rect.center.y);
        if (transform.position.x%2.0 == 0.0)
        {
            var num = transform.position.x + 0.5f;
            var vector3 = this.transform.position;
            var f1 = num;
            Vector3 vector31;
            vector3.x = f1;
            transform.position = vector31 = vector3;
        }
        if (transform.position.z%2.0 == 0.0)
        {
            var num = this.transform.position.z + 0.5f;
            var vector3 = this.transform.position;
            var f2 = num;
            Vector3 vector31;
            vector3.z = f2;
            transform.position = vector31 = vector3;
        }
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
        if (!photonView.isMine)
            return;
        _seed = UnityEngine.Random.Range(-10000, 10000);
        UnityEngine.Random.seed = _seed;
        Randomize();
        ColorizeBuilding();
    }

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
        if (cube)
            Destroy(cube.gameObject);
        base.Die();
    }
}
