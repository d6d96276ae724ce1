/// <summary>
/// Main and secondary state of a robot, sent as numbers in pending actions and round results.
/// OK is another name of None.
/// </summary>
public enum RobotStatus
{
    None,
    OK = None,
    Dead,
    Paralyzed,
    Overheated,
    Off,
    Chilled,
    Frozen,
    Infected,
    BadlyInfected,
    OilLeaking,
    Paused,
    SystemFailure,
    Flinch,
    ConcentratingPower,
    OutOfField
}
