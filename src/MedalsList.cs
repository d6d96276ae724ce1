using UnityEngine;

/// <summary>
/// Scene list of the robot medals, indexed by the robot id less one.
/// </summary>
public class MedalsList : MonoBehaviour
{
    public static MedalsList Instance;

    public Sprite[] sprites;

    void Awake()
    {
        Instance = this;
    }

    public Sprite GetMedalSprite(RobotNames robotName)
    {
        int i = (int)robotName - 1;
        return i >= 0 && i < sprites.Length ? sprites[i] : null;
    }
}
