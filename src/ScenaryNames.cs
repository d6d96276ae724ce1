/// <summary>
/// Battle sceneries, numbered from 1 in the order of the scenery list (list index plus one).
/// </summary>
public enum ScenaryNames
{
    Alfheim = 1,
    Asgard,
    Helheim,
    Jotunheim,
    Midgard,
    Muspelheim,
    Nifheim,
    Svartalfheim,
    Vanaheim
}
