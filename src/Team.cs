using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Stores a team's name, three robot IDs and its battle counts, serialises them to a JSON object
/// string, and orders teams by win percentage, best first, or by name through SortByName.
/// </summary>
public class Team: IComparable<Team>
{
	public Team ()
	{
	}

	public string Name {
		get;
		set;
	}

	public int Robot1 {
		get;
		set;
	}

	public int Robot2 {
		get;
		set;
	}

	public int Robot3 {
		get;
		set;
	}

	public int Battles {
		get;
		set;
	}

	public int Victories {
		get;
		set;
	}

	public int Defeats {
		get;
		set;
	}

	public List<int> ToList() {
		List<int> list = new List<int> ();
		list.Add (Robot1);
		list.Add (Robot2);
		list.Add (Robot3);
		return list;
	}

	public float GetVictoriesPercentage() {
		if (Victories > 0) {
			// Uses Victories plus Defeats, not Battles: 3 wins and 1 defeat give 75. Zero
			// victories returns 0 and skips the division entirely.
			int totalBattles = Victories + Defeats; 
			return (((float)Victories) / ((float)totalBattles)) * 100;
		}

		return 0;
	}

	public string ToJson ()
	{
		StringBuilder result = new StringBuilder ("{");

		result.Append ("\"Name\":\"");
		// Name is appended as it stands between the quotes.
		result.Append (Name);
		result.Append ("\"");

		result.Append (",\"Robot1\":");
		result.Append (Robot1);

		result.Append (",\"Robot2\":");
		result.Append (Robot2);

		result.Append (",\"Robot3\":");
		result.Append (Robot3);

		result.Append (",\"Wins\":");
		result.Append (Victories);

		// "Wins" and "Looses" are the same keys UserProfile reads back into Victories and Defeats.
		result.Append (",\"Looses\":");
		result.Append (Defeats);

		result.Append (",\"Battles\":");
		result.Append (Battles);

		result.Append ("}");

		return result.ToString ();
	}

	public int CompareTo (Team other)
	{
		if (other == null) {
			return 1;
		}

		// Negating the result sorts in descending order, so the highest percentage comes first; a
		// null team compares as smaller.
		return -1 * this.GetVictoriesPercentage().CompareTo(other.GetVictoriesPercentage());
	}
}

public class SortByName : IComparer<Team>
{
	public int Compare(Team a, Team b)
	{
		// Throws when the first team's Name is null.
		return a.Name.CompareTo (b.Name);
	}
}
