/// <summary>
/// The robots; the number is the robot's id in the robots database and in teams (0 is no robot).
/// </summary>
public enum RobotNames
{
    Ragnar = 1,
    Aslaug = 2,
    Sigurd = 3,
    Freya = 4
}
