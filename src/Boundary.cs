/*
 * Rectangle limits, editable inline in the inspector, that CameraEffects clamps zoom targets into.
 */
using UnityEngine;


[System.Serializable]
public class Boundary 
{
    public float xMin, xMax, yMin, yMax;
}
