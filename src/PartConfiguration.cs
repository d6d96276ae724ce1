/// <summary>
/// One body part of a robot: the card equipped in its slot and the part's maximum stats, read from
/// the card's part properties ("atk", "def", "ratk", "rdef", "mob", "eng"); a missing key reads 0.
/// </summary>
public class PartConfiguration
{
    public PartConfiguration(SlotTypes slot, InventoryCard card)
    {
        Card = card;
    }

    public InventoryCard Card { get; private set; }

    /// <summary>
    /// Cards carry no durability stat, so every part starts whole on the same 0 to 100 scale as its
    /// battery.
    /// </summary>
    public float MaxDurability { get { return 100f; } }
    public float MaxEnergy { get { return GetStat("eng"); } }
    public float MaxMobility { get { return GetStat("mob"); } }
    public float MaxPAttack { get { return GetStat("atk"); } }
    public float MaxPDefense { get { return GetStat("def"); } }
    public float MaxRAttack { get { return GetStat("ratk"); } }
    public float MaxRDefense { get { return GetStat("rdef"); } }

    private float GetStat(string key)
    {
        int value;
        return Card.PartProperties.TryGetValue(key, out value) ? value : 0;
    }
}
