// Stand-ins for the CameraFilterPack camera filters: plain components holding the settings the game sets;
// nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Color_BrightContrastSaturation : MonoBehaviour
{
}

public class CameraFilterPack_Colors_Brightness : MonoBehaviour
{
    public float _Brightness = 1f;
}

public class CameraFilterPack_Colors_DarkColor : MonoBehaviour
{
}
