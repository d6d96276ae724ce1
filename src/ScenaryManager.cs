/*
 * Switches between scenery GameObjects by keeping exactly one of them active. It records the
 * choice in GameContext as the enum value equal to the list index plus one, and applies the
 * matching climate when a ClimateManager exists. Awake publishes the last instance that woke as
 * Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScenaryManager : MonoBehaviour {

	public List<GameObject> scenariesList;


	public static ScenaryManager Instance { get; set; }

	private int currentScenary;

	private void Awake()
	{
		Instance = this;
	}

	public void NextScenary()
	{
		foreach (var scenary in scenariesList)
		{
			scenary.SetActive (false);
		}
		currentScenary ++;
		// Wraps around the list: with three entries and index 2, the next index is 3 % 3 = 0,
		// which selects enum value 1. An empty list throws on the modulo.
		currentScenary = currentScenary % scenariesList.Count;
		// Assumes the list order matches the enum numbering, starting at 1.
		GameContext.SelectedScenaryName = (ScenaryNames)(currentScenary + 1);

		scenariesList [currentScenary].SetActive (true);

		if(ClimateManager.Instance != null)
		{
			EnableClimate(GameContext.SelectedScenaryName);
		}
	}

	public void ChangeToScenary(ScenaryNames ScenaryName)
	{
		foreach (var scenary in scenariesList)
		{
			scenary.SetActive (false);
		}
		// Matches by a case-insensitive substring of the GameObject name and falls back to index 0
		// when nothing matches, so the stored enum value comes from the found index, not from the
		// argument.
		currentScenary = GetScenaryIndex (ScenaryName.ToString ());
		GameContext.SelectedScenaryName = (ScenaryNames)(currentScenary + 1);

		scenariesList [currentScenary].SetActive (true);

		if(ClimateManager.Instance != null)
		{
			EnableClimate(GameContext.SelectedScenaryName);
		}
	}

	public void StopBackgroundMusic()
	{
		// Needs an AudioSource on the active scenery object, or music is null and Stop throws.
		AudioSource music = this.scenariesList [currentScenary].GetComponent<AudioSource> ();
		music.Stop ();
	}


	private void EnableClimate(ScenaryNames scenaryName)
	{
		switch (scenaryName) 
		{
		case ScenaryNames.Alfheim:
			ClimateManager.Instance.Current = Climates.SUNNY;
			break;
		case ScenaryNames.Asgard:
			ClimateManager.Instance.Current = Climates.RAIN_STORM;
			break;
		case ScenaryNames.Helheim:
			ClimateManager.Instance.Current = Climates.SNOW_STORM;
			break;
		case ScenaryNames.Jotunheim:
			ClimateManager.Instance.Current = Climates.THUNDER_STORM;
			break;
		case ScenaryNames.Midgard:
			ClimateManager.Instance.Current = Climates.NEUTRAL;
			break;
		case ScenaryNames.Muspelheim:
			ClimateManager.Instance.Current = Climates.VOLCANIC_STORM;
			break;
		case ScenaryNames.Nifheim:
			ClimateManager.Instance.Current = Climates.DARKNESS;
			break;
		case ScenaryNames.Svartalfheim:
			ClimateManager.Instance.Current = Climates.SAND_STORM;
			break;
		case ScenaryNames.Vanaheim:
			ClimateManager.Instance.Current = Climates.MOONLIGHT;
			break;
		}
	}

	private int GetScenaryIndex(string scenaryName)
	{
		foreach (var scenary in scenariesList) 
		{
			if (scenary.name.ToLower ().Contains (scenaryName.ToLower())) 
			{
				return scenariesList.IndexOf (scenary);
			}
		}
		return 0;
	}
}
