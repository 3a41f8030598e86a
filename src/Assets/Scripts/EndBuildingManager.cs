/*
 * Final building of the game: grey, with a fixed name, an epic loot cube, a hologram and a
 * roof-level achievement trigger set up once its geometry exists. After the base geometry step it
 * blocks a padded area around itself for pathfinding. Destroying it grants achievements and
 * switches the game to the won state.
 */
using System;
using UnityEngine;

[Serializable]
public class EndBuildingManager : BuildingManager
{
    private GameObject cube;
    private GameObject holo;

    public override void Awake()
    {
        base.Awake();
        this.Name = "Finality, Incorporated";
    }

    public override void Start()
    {
        base.Start();
        Randomize();
    }

    /// <summary>
    /// Randomizing here only recolors the building.
    /// </summary>
    protected override void Randomize()
    {
        ColorizeBuilding();
    }

    protected override void ColorizeBuilding()
    {
        BuildingColor = Color.grey;
        // Photosensitive mode lowers each channel by at most 0.2, so grey at 0.5 per channel
        // becomes 0.3, and alpha is unchanged.
        if (PlayerPrefsX.GetBool("Photosensitive Mode", false))
            BuildingColor -= new Color(Mathf.Min(BuildingColor.r, 0.2f), Mathf.Min(BuildingColor.g, 0.2f),
                Mathf.Min(BuildingColor.b, 0.2f), 0.0f);
        var componentsInChildren = GetComponentsInChildren(typeof (Renderer));
        var index = 0;
        var length = componentsInChildren.Length;
        while (index < length)
        {
            // Renderers named like the spawned loot cube clone are skipped, so the cube keeps its
            // own color.
            if (componentsInChildren[index].transform.name == "LootCube(Clone)")
            {
            }
            else
            {
                (componentsInChildren[index] as Renderer).material.color = getColor();
            }

            ++index;
        }
    }

    public override void CreateRectBuildingGeometryAfterSeed(Rect rect)
    {
        base.CreateRectBuildingGeometryAfterSeed(rect);
        var bounds = new Bounds(this._boundingBox.center, this._boundingBox.size);
        // Bounds.Expand grows the total size by 15, which is 7.5 past each side, before the area
        // is marked unwalkable.
        bounds.Expand(15f);
        AStar.instance.MakeUnwalkable(bounds);
        SpawnRooftopLootCube();
        SetupAchievementTrigger();
    }

    public virtual void SpawnRooftopLootCube()
    {
        // The roof height is the bounding box height plus 1, which puts the cube just above a
        // building that stands on the ground.
        var cubePosition = new Vector3(transform.position.x, _boundingBox.size.y + 1,
            transform.position.z);
        cube = SpawnManager.LocalSpawn(PrefabContainer.instance.getPowerup(0), cubePosition, Quaternion.identity);
        var component = (LootCubeManager) cube.GetComponent(typeof (LootCubeManager));
        component.SetRarity(RarityType.Epic, 100);
        component.DontDie();
        cube.transform.parent = transform;
        holo = SpawnManager.LocalSpawn(PrefabContainer.instance.getHologram(), cubePosition, Quaternion.identity);
        holo.transform.parent = transform;
    }

    public virtual void SetupAchievementTrigger()
    {
        var child = transform.FindChild("AchievementTrigger");
        child.position = new Vector3(this.transform.position.x, _boundingBox.size.y + 1,
            this.transform.position.z);
        // The AchievementTrigger child must exist. It is stretched over the whole roof footprint,
        // is 10 units tall, and is centered 1 unit above the roof.
        child.localScale = new Vector3(_boundingBox.size.x, 10f, _boundingBox.size.z);
    }

    public override float getMinHackTime()
    {
        return 60f;
    }

    public override void Die()
    {
        Destroy(holo);
        base.Die();
        AchievementManager.instance.Achieve(AchievementIndex.Fin);
        // The second achievement needs a loot level of at least 5500 and is checked after base.Die
        // has run; the won state is set last.
        if (LootLevel >= 5500)
            AchievementManager.instance.Achieve(AchievementIndex.FinFin);
        GameStateMachine.instance.setstate_gamewon();
    }
}
