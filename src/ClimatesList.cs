using UnityEngine;

/// <summary>
/// Scene list of the climate icons, indexed by the Climates value.
/// </summary>
public class ClimatesList : MonoBehaviour
{
    public static ClimatesList Instance;

    public Sprite[] sprites;

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetClimateSprite(Climates climate)
    {
        int i = (int)climate;
        return i >= 0 && i < sprites.Length ? sprites[i] : null;
    }
}
