// Stand-ins for the EasySprite sprite effects: plain components holding the effect amounts the game sets;
// nothing is drawn.
using UnityEngine;

public class EasySprite_BurningFX : MonoBehaviour
{
    public float Colors;
}

public class EasySprite_ColorRGB : MonoBehaviour
{
}

public class EasySprite_DesintegrationFX : MonoBehaviour
{
    public float Desintegration;
    public float Seed;
}

public class EasySprite_Fire : MonoBehaviour
{
}

public class EasySprite_GrayScale : MonoBehaviour
{
    public float _EffectAmount;
}

public class EasySprite_IcedFX : MonoBehaviour
{
    public float Iced;
}
