/*
 * ScriptableObject holding robot definitions, searched linearly by id or by name; each hit returns
 * the entry's Clone() rather than the stored object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RobotsDatabase : ScriptableObject
{
    public List<RobotProperties> content;

	public RobotsDatabase(List<RobotProperties> content)
	{
		this.content = content;
	}

    public RobotProperties GetRobotByID(int id)
    {
        // No ordering is required, unlike the card database; with duplicate ids or names the first
        // entry wins.
        foreach(RobotProperties robot in content)
        {
            if (robot.RobotId == id)
            {
                return robot.Clone() as RobotProperties;
            }
        }

		return null;
    }

    public RobotProperties GetRobotByName(RobotNames robotName)
    {
        foreach (RobotProperties robot in content)
        {
            if (robot.Name == robotName)
            {
                return robot.Clone() as RobotProperties;
            }
        }

        return null;
    }
	
	public bool ContainsItemID(int id)
    {
		if (GetRobotByID(id) != null)
		{
			return true;
		}
        return false;
    }
}
