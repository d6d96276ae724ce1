using UnityEngine;

/// <summary>
/// A tooltip with a title label.
/// </summary>
public class CommonTooltip : MonoBehaviour
{
    public UILabel title_label;

    public void SetTitle(string title)
    {
        title_label.text = title;
    }
}
