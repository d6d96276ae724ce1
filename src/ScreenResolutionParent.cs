using UnityEngine;

/// <summary>
/// The interface root that dragged items and medals are moved under while they move freely.
/// </summary>
public class ScreenResolutionParent : MonoBehaviour
{
    public static ScreenResolutionParent Instance;

    void Awake()
    {
        Instance = this;
    }
}
