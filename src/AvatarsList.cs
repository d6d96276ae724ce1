/*
 * Keeps one persistent instance that maps a player's sex and class to one of six avatar sprites.
 */
using UnityEngine;

public class AvatarsList : MonoBehaviour
{
	public static AvatarsList Instance;
	public Sprite maleElf, maleHuman, maleDwarf, femaleElf,femaleHuman,femaleDwarf;

	/// <summary>
	/// A second copy destroys its own object and returns before DontDestroyOnLoad, so the first
	/// instance survives scene loads.
	/// </summary>
	private void Awake()
	{
		if (Instance != null && Instance != this) 
		{
			Destroy(this.gameObject);
			return;
		} 
		else 
		{
			Instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Any sex or class outside the listed cases falls through to maleElf.
	/// </summary>
	public Sprite GetPlayerAvatarSprite(Player player)
	{
		switch(player.Sex)
		{
		case PlayerSexes.Male:
				switch(player.Class)
				{
				case PlayerClasses.Elf:
					return maleElf;
				case PlayerClasses.Human:
					return maleHuman;
				case PlayerClasses.Dwarf:
					return maleDwarf;
				}
				break;
		case PlayerSexes.Female:
				switch(player.Class)
				{
				case PlayerClasses.Elf:
					return femaleElf;
				case PlayerClasses.Human:
					return femaleHuman;
				case PlayerClasses.Dwarf:
					return femaleDwarf;
				}
				break;
		}
		return maleElf;
	}
}
