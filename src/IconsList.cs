using UnityEngine;

/// <summary>
/// Scene list of the body slot icons of skill cards, indexed by the SlotTypes value.
/// </summary>
public class IconsList : MonoBehaviour
{
    public static IconsList Instance;

    public Sprite[] sprites;

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetIconSprite(SlotTypes slot)
    {
        int i = (int)slot;
        return i >= 0 && i < sprites.Length ? sprites[i] : null;
    }
}
