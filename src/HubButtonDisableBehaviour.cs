/*
 * Switches a hub button between usable and greyed-out states by enabling or disabling its optional
 * click, scale and sound components and re-tinting its sprite.
 */
using UnityEngine;

public class HubButtonDisableBehaviour : MonoBehaviour {

	public void SetActive(bool active)
    {
        if (gameObject.GetComponent<LcdButtonNGUI>() != null)
        {
            gameObject.GetComponent<LcdButtonNGUI>().enabled = active;
        }

        if (gameObject.GetComponent<UIButtonScale>() != null)
        {
            gameObject.GetComponent<UIButtonScale>().enabled = active;
        }

        if (gameObject.GetComponent<UIPlaySound>() != null)
        {
            gameObject.GetComponent<UIPlaySound>().enabled = active;
        } 

        // Unlike the optional components above, a UI2DSprite must be present. Enabled gives alpha
        // 1 with a white tint, and disabled gives alpha 0.8 with a grey tint.
        if (active)
        {
            gameObject.GetComponent<UI2DSprite>().alpha = 1;
            gameObject.GetComponent<UI2DSprite>().color = Color.white;
        }
        else
        {
            gameObject.GetComponent<UI2DSprite>().alpha = 0.8f;
            gameObject.GetComponent<UI2DSprite>().color = Color.gray;
        }

    }
}
