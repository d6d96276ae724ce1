/// <summary>
/// Height of the battle floor in world units, where robot shadows are placed.
/// </summary>
public static class FloorManager
{
    public static float YPosition = 0f;
}
