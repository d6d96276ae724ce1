/*
 * Holds a booster's display name, a real and a virtual price as decimals, six integer Drop_ counts
 * and a rune sprite, with no behaviour of its own.
 */
using UnityEngine;

public class Booster : ScriptableObject {
    public string Name { get; set; }
    public decimal RealPrice { get; set; }
    public decimal VirtualPrice { get; set; }
    public int Drop_Weapons { get; set; }
    public int Drop_Robots { get; set; }
    public int Drop_Items { get; set; }
    public int Drop_Rings { get; set; }
    public int Drop_Parts { get; set; }
    public int Drop_Skills { get; set; }

    public Sprite sptRune;
}
