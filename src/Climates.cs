/// <summary>
/// Battle weather. Values run from 0 without gaps: they are drawn at random, stepped through by
/// index and sent as numbers in round results.
/// </summary>
public enum Climates
{
    NEUTRAL,
    MOONLIGHT,
    SUNNY,
    DARKNESS,
    SUDDEN_DEATH,
    RAIN_STORM,
    SAND_STORM,
    SNOW_STORM,
    THUNDER_STORM,
    VOLCANIC_STORM
}
