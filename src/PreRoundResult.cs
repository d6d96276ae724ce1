/// <summary>
/// Holds whether climate changes before a round and each side's climate.
/// </summary>
public class PreRoundResult
{
    public bool ClimateChange { get; set; }
    public Climates? LocalClimate { get; set; }
    public Climates? EnemyClimate { get; set; }
}
