/// <summary>
/// Castle mission difficulties; the number is the castle level that opens it (1 easy to 3 hard).
/// </summary>
public enum Difficuties
{
    Easy = 1,
    Normal = 2,
    Hard = 3
}
