// The items, in the bundle "item" that ItemDictionary.find_item_by_ID loads them from: one prefab per item,
// named by its ID (also its itemName, as UserData.convert_different_item takes it), with the stats Item reads.
// Three kinds (offensive gun, defensive armour, mobility engine) in two tiers; art blank.
using System;
using UnityEngine;

public static class Items
{
    public static void register()
    {
        AssetBundle.Register("item",
            item("Gun_T1", Item.ItemType.OFFENSIVE, "GUN", 1, i => { i.damageVal = 5; i.accuracyIncrease = 2; }),
            item("Gun_T2", Item.ItemType.OFFENSIVE, "GUN", 2, i => { i.damageVal = 10; i.critRate = 2; i.penetration = 2; }),
            item("Armor_T1", Item.ItemType.DEFENSIVE, "ARMOR", 1, i => { i.hpVal = 20; i.armorVal = 2; }),
            item("Armor_T2", Item.ItemType.DEFENSIVE, "ARMOR", 2, i => { i.hpVal = 40; i.armorVal = 4; i.evasionIncrease = 2; }),
            item("Engine_T1", Item.ItemType.MOBILITY, "ENGINE", 1, i => { i.movementIncrease = 5; i.turretRotationSpeed = 5; }),
            item("Engine_T2", Item.ItemType.MOBILITY, "ENGINE", 2, i => { i.movementIncrease = 10; i.attackSpeed = 5; }));
    }

    static GameObject item(string id, Item.ItemType type, string subType, int tier, Action<Item> stats)
    {
        return Engine.BuildAsset(() =>
        {
            var item = new GameObject(id).AddComponent<Item>();
            item.itemName = id;
            item.itemSprite = Sprite.CreateBlank(id);
            item.itemType = type;
            item.itemSubType = subType;
            item.itemTier = tier;
            item.sellCost = 100 * tier;
            item.sellMetalCost = 50 * tier;
            item.repCost = 20 * tier;
            stats(item);
            return item.gameObject;
        });
    }
}
