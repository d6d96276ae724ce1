using UnityEngine;

/// <summary>
/// Marks a widget as greyed out (see ExtensionMethods.SetGrayscale), so colour and alpha tweens skip it.
/// </summary>
public class GrayscaleManager : MonoBehaviour
{
    public bool IsGrayscale { get; set; }
}
