/*
 * Loot pickup that carries one item and optional credits, and is tinted by the item's rarity.
 * Start calls Randomize, which generates an item only if setItem or SetRarity has not already
 * supplied one, and keeps unique drops from expiring. On contact, any credits are granted on the
 * first try only. The cube is destroyed once the inventory accepts the item, or at once when there
 * is no item, so a refused item leaves it in place for a later contact.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Object = UnityEngine.Object;
using Component = UnityEngine.Component;
using Transform = UnityEngine.Transform;

[Serializable]
public class LootCubeManager : Powerup
{
    public RarityType rarity;

    public int itemLevel;
    private int Credits;
    private Item item;
    private Transform body;
    private float LootFind;

    public LootCubeManager()
    {
        rarity = RarityType.Any;
        itemLevel = 1;
    }

    public override void Awake()
    {
        base.Awake();
        body = transform.FindChild("Body");
    }

    /// <summary>
    /// Call this before Start so Randomize can use these values when it generates the item.
    /// </summary>
    public virtual void SetLootFind(float lootFind, int ilevel)
    {
        LootFind = lootFind;
        itemLevel = ilevel;
    }

    public virtual void Start()
    {
        Randomize();
        _name = "Loot Cube";
    }

    protected override void DispensePowerup(Transform Player, InventoryControl inventory)
    {
        if (!HaveTriedDispense)
        {
            if (Credits > 0) inventory.PickupCredits(Credits);
            HaveTriedDispense = true;
        }
        if (item != null)
        {
            if (inventory.PickupItem(item))
            {
                SoundManager.PlayClipAtPoint(PrefabContainer.instance.getCoinSound(), transform.position);
                Object.Destroy(gameObject);
            }
        } else
        {
            Object.Destroy(gameObject);
        }
    }

    private void Randomize()
    {
        if (item == null)
            item = ItemGenerator.CreateItem(rarity, LootFind, itemLevel);
        // DontDie cancels the 60-second expiry that the base Awake scheduled.
        if (rarity == RarityType.Unique) DontDie();
        Colorize();
    }

    public virtual void setItem(Item itemParam)
    {
        item = itemParam;
        Colorize();
    }

    private void SetTexture()
    {
        if (item == null) return;
        body.renderer.material.SetTexture("_DecalTex", item.getIcon());
    }

    public virtual void SetRarity(RarityType rar, int ilevel)
    {
        rarity = rar;
        itemLevel = ilevel;
        // Randomize keeps an existing item, so this changes only the tint and expiry of a cube
        // that already has one.
        Randomize();
    }

    public virtual void Colorize()
    {
        if (item == null) return;
        var individualcolor = GUIHelper.TintByRarity(item);
        body.renderer.material.SetColor("_Color", individualcolor);
    }
}
