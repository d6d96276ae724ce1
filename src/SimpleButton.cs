/*
 * Runs the onClick delegate list whenever NGUI sends this object a click.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleButton : MonoBehaviour
{
    void OnClick()
    {
        EventDelegate.Execute(onClick);
    }

    public List<EventDelegate> onClick = new List<EventDelegate>();
}
