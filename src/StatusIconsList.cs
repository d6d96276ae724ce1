using UnityEngine;

/// <summary>
/// Scene list of the battle status icons: one per robot status (indexed by its value) and the buff
/// arrows, indexed by the buff level less one.
/// </summary>
public class StatusIconsList : MonoBehaviour
{
    public static StatusIconsList Instance;

    public Sprite[] statusSprites;
    public Sprite[] buffUpSprites;
    public Sprite[] buffDownSprites;

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetMainStatusSprite(RobotStatus status)
    {
        int i = (int)status;
        return i < statusSprites.Length ? statusSprites[i] : null;
    }

    /// <summary>
    /// The arrow for a buff level of any stat ("atk", "def", ...): up for a gain, down for a loss,
    /// none at 0. Levels above the list use its last sprite.
    /// </summary>
    public Sprite GetBuffSprite(string type, int value)
    {
        Sprite[] sprites = value > 0 ? buffUpSprites : buffDownSprites;
        if (value == 0 || sprites.Length == 0) return null;
        return sprites[Mathf.Min(Mathf.Abs(value), sprites.Length) - 1];
    }
}
