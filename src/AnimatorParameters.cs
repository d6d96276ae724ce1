/// <summary>
/// Animator state names of a robot, played by their names. Values run from 0 without gaps, and the
/// attacks follow Attack1 in order, since combos add the hit number to Attack1.
/// </summary>
public enum AnimatorParameters
{
    Idle,
    Attack1,
    Attack2,
    Attack3,
    Attack4,
    Attack5,
    DashToFront,
    DashToBack,
    DistantAttack,
    ShooterAttack,
    RunicAttack,
    TakeDamage,
    Die,
    JoinBattle,
    LeaveBattle
}
