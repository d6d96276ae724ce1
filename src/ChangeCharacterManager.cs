/*
 * Shows one character at a time from the characters array, together with its shadow, and lets it
 * slide sideways with the horizontal axis. Pressing H shows or hides on-screen buttons. These step
 * to the neighbouring character and switch character actions on and off. Every switch disables the
 * RobotAnimation and RobotControllers it finds, so a newly shown character starts with its actions
 * off.
 */
using System;
using UnityEngine;

public class ChangeCharacterManager : MonoBehaviour {
    public GameObject[] characters;
    public int currentCharacter;

    private RobotAnimation robotAnimations;
    private RobotControllers robotControllers;

    bool buttonsEnabled = false;

    void Start() {
        SetCharacterActive(currentCharacter);
    }

    /// <summary>
    /// Hides each active character and its shadow, which must be turned off separately, before
    /// showing the one at index.
    /// </summary>
    void SetCharacterActive(int index) {
        foreach (GameObject character in characters) {
            if (character.activeSelf) {
                character.GetComponentInChildren<RobotShadowManager>().myShadow.gameObject.SetActive(false);
                character.SetActive(false);
            }
        }
        characters[index].SetActive(true);
        characters[index].GetComponentInChildren<RobotShadowManager>().myShadow.gameObject.SetActive(true);

        // Searched after activation because FindObjectOfType skips inactive objects; the first
        // match in the scene is used.
        robotAnimations = (RobotAnimation)FindObjectOfType(typeof(RobotAnimation));
        robotControllers = (RobotControllers)FindObjectOfType(typeof(RobotControllers));

        robotAnimations.enabled = false;
        robotControllers.enabled = false;
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.H))
            buttonsEnabled = !buttonsEnabled;

        // Moves 0.1 units per frame at full axis, so the speed depends on the frame rate.
        characters[currentCharacter].transform.Translate(Vector2.right * Input.GetAxis("Horizontal") * .1F);
    }

    void OnGUI() {
        if (!buttonsEnabled) return;

        // There is no wrap: each button is drawn only while a neighbour exists in that direction.
        if (currentCharacter < characters.Length - 1 && GUI.Button(new Rect(Screen.width - 110, Screen.height - 80, 100, 30), "Next Char")) {
            currentCharacter++;
            SetCharacterActive(currentCharacter);
        }
        if (currentCharacter > 0 && GUI.Button(new Rect(10, Screen.height - 80, 100, 30), "Previous Char")) {
            currentCharacter--;
            SetCharacterActive(currentCharacter);
        }
        if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height - 40, 200, 30), robotAnimations.enabled ? "DISABLE Char Actions" : "ENABLE Char Actions")) {
            robotAnimations.enabled = !robotAnimations.enabled;
            robotControllers.enabled = !robotControllers.enabled;
        }
    }
}
