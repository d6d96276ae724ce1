/*
 * Keeps exactly one object of scenaryList active, stepping with wrap-around in both directions. It
 * also shows that scenery's name when a label is set.
 */
using UnityEngine;

public class ChangeScenaryManager : MonoBehaviour {
    int scenaryIndex;
    public UnityEngine.GameObject[] scenaryList;
    public UILabel ScenaryNameLabel;

    void Start() {
        UpdateScenary();
    }

    public void PreviousScenary() {
        scenaryIndex--;
        scenaryIndex = scenaryIndex < 0 ? scenaryList.Length - 1 : scenaryIndex;

        UpdateScenary();
    }

    public void NextScenary() {
        scenaryIndex++;
        scenaryIndex = scenaryIndex % scenaryList.Length;

        UpdateScenary();
    }

    void UpdateScenary() {
        foreach (GameObject scenary in scenaryList) {
            scenary.SetActive(false);
        }
        scenaryList[scenaryIndex].SetActive(true);
        if (ScenaryNameLabel != null)
            ScenaryNameLabel.text = ((ScenaryNames)(scenaryIndex + 1)).ToString();
    }
}
