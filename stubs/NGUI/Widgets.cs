// Stand-ins for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UI2DSprite, UILabel, UIPanel, UIRoot):
// they hold what is set on them and draw nothing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public Material material;
    public Shader shader;
    public bool autoResizeBoxCollider;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>Nothing is laid out, so a new parent changes nothing.</summary>
    public void ParentHasChanged() { }

    /// <summary>Colliders have no geometry here, so there is nothing to resize.</summary>
    public void ResizeCollider() { }
}

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UILabel : UIWidget
{
    public string text = "";
    public Color effectColor = Color.black;
}

public class UIPanel : UIRect
{
}

public class UIRoot : MonoBehaviour
{
}
