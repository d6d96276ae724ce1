using UnityEngine;

/// <summary>
/// Scene holder of the game's two databases, cards and robots, through which every script looks up
/// a card type or a robot by id or name.
/// </summary>
public class DatabaseList : MonoBehaviour
{
    public static DatabaseList Instance;

    public CardsDatabase itemsDatabase;
    public RobotsDatabase robotsDatabase;

    void Awake()
    {
        Instance = this;
    }
}
