using UnityEngine;

/// <summary>
/// Scene list of the rank icons shown beside a player, indexed by the player's title (level).
/// </summary>
public class LevelIconsList : MonoBehaviour
{
    public static LevelIconsList Instance;

    public Sprite[] sprites;

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetPlayerClassIcon(Player player)
    {
        int i = (int)player.Title;
        return i >= 0 && i < sprites.Length ? sprites[i] : null;
    }
}
