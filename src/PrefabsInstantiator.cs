using System;
using UnityEngine;

/// <summary>
/// Scene holder of the prefabs that scripts create at run time: cards (one prefab per rarity),
/// robots and battle particle effects (one prefab per value of RobotNames and EffectTypes, in the
/// enum's order), each new copy set up as its own code expects.
/// </summary>
public class PrefabsInstantiator : MonoBehaviour
{
    public static PrefabsInstantiator Instance;

    public Card commonCardPrefab;
    public Card rareCardPrefab;
    public Card veryRareCardPrefab;
    public Card legendaryCardPrefab;

    public Robot[] robotPrefabs;
    public BattleParticleEffect[] particleEffectPrefabs;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The card takes the inventory card's own rarity, which may differ from its type's.
    /// </summary>
    public Card NewCard_InventoryCard(InventoryCard inventoryCard, bool animate = true)
    {
        Card card = NewCard(inventoryCard.Rarity);
        card.SetCardDetails_InventoryCard(inventoryCard, animate);
        return card;
    }

    public Card NewCard_LocalDatabase(int typeId, bool animate)
    {
        CardProperties properties = DatabaseList.Instance.itemsDatabase.GetItemByID(typeId);
        Card card = NewCard(properties.Rarity);
        card.SetCardDetails_LocalDatabase(properties, animate);
        return card;
    }

    private Card NewCard(Rarities rarity)
    {
        Card prefab = rarity == Rarities.Legendary ? legendaryCardPrefab
            : rarity == Rarities.VeryRare ? veryRareCardPrefab
            : rarity == Rarities.Rare ? rareCardPrefab : commonCardPrefab;
        Card card = Instantiate(prefab);
        card.rarity = rarity;
        return card;
    }

    /// <summary>
    /// The robot has no properties yet; callers assign Properties before Init.
    /// </summary>
    public Robot NewRobot(RobotNames robotName)
    {
        Robot robot = Instantiate(robotPrefabs[IndexOf(robotName)]);
        robot.Name = robotName;
        return robot;
    }

    public Sprite GetRobotAvatar(int robotId)
    {
        return GetRobotAvatar((RobotNames)robotId);
    }

    public Sprite GetRobotAvatar(RobotNames robotName)
    {
        return robotPrefabs[IndexOf(robotName)].AvatarSprite;
    }

    /// <summary>
    /// Null when no prefab was made for this effect.
    /// </summary>
    public GameObject GetParticleEffectPrefab(EffectTypes effectType)
    {
        int index = IndexOf(effectType);
        return index < particleEffectPrefabs.Length && particleEffectPrefabs[index] != null ? particleEffectPrefabs[index].gameObject : null;
    }

    public BattleParticleEffect NewBattleParticleEffect(EffectTypes effectType, Vector3 position, Quaternion rotation)
    {
        BattleParticleEffect effect = Instantiate(GetParticleEffectPrefab(effectType), position, rotation).GetComponent<BattleParticleEffect>();
        effect.effectType = effectType;
        return effect;
    }

    private static int IndexOf(Enum value)
    {
        return Array.IndexOf(Enum.GetValues(value.GetType()), value);
    }
}
