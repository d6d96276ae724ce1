using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The castle's missions in the order of the data file (Resources/Missions.json).
/// </summary>
public class MissionsDatabase : ScriptableObject
{
    public List<Mission> content;
}
