/// <summary>
/// How a card reaches its target: in close combat, by shooting, on its own robot or on the opponent.
/// </summary>
public enum AttackTypes
{
    MELEE,
    SHOOTER,
    SELF,
    OPPONENT
}
