/*
 * Each frame, in edit mode too, copies alphaValue into the assigned widget's alpha whenever the
 * two differ.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AlphaSetter : MonoBehaviour
{
    public UIWidget widget;
    [Range(0.0f, 1.0f)]
    public float alphaValue = 1;


        void Update()
        {
            if (widget != null)
            {
                if (widget.alpha != alphaValue)
                {
                    widget.alpha = alphaValue;
                }
            }
        }
}
