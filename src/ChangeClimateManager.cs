/*
 * Steps through the Climates enum with arrow buttons and writes the choice to
 * ClimateManager.Instance. The name label and the frame sprite are refreshed through the
 * OnClimateStateChange_Event handler rather than directly.
 */
using UnityEngine;

public class ChangeClimateManager : MonoBehaviour {
    /// <summary>
    /// Starts at 0 whatever climate is current, so the first press steps from the first enum value.
    /// </summary>
    int climateIndex;

    public UILabel climateNameLabel;
    public UI2DSprite climateFrame;

    void Start() {
        SetClimateInfos(ClimateManager.Instance.Current);

        ClimateManager.Instance.OnClimateStateChange_Event += SetClimateInfos;
    }

    void SetClimateInfos(Climates state)
    {
		climateFrame.sprite2D = ClimatesList.Instance.GetClimateSprite(state);
        climateNameLabel.text = state.ToString();
    }

    public void PreviousClimate() {
        climateIndex--;
        climateIndex = climateIndex < 0 ? System.Enum.GetValues(typeof(Climates)).Length - 1 : climateIndex;

        UpdateClimate();
    }

    public void NextClimate() {
        climateIndex++;
        climateIndex = climateIndex % System.Enum.GetValues(typeof(Climates)).Length;

        UpdateClimate();
    }

    void UpdateClimate() {
		// The index is cast straight to Climates, so the cycle matches the enum only while its
		// values run from 0 to count−1.
		ClimateManager.Instance.Current = (Climates)climateIndex;
    }
}
