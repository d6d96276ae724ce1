/*
 * Attaches one FilterTypes value to a game object as a component.
 */
using UnityEngine;

public class Filter : MonoBehaviour {

    public FilterTypes filterType;
}
