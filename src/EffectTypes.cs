/// <summary>
/// Particle effects of the battle; None (0) plays nothing. Sent as numbers in pending actions.
/// </summary>
public enum EffectTypes
{
    None,
    HIT,
    DoAreaSkill,
    DoCriticalHit_Default,
    DoDistantElectricAttack_Big,
    DoDistantFire,
    DoDistantIce,
    DoDistantVirus,
    DoFireHit,
    DoIceHit,
    DoRunicShadow_Yellow,
    DoVirusHit
}
