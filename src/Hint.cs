/*
 * Shows a localized hint label while the pointer is over this object and removes it on pointer
 * exit or press release; CurrentHint tracks the one live label, and Key names its localization
 * term.
 */
using UnityEngine;

public class Hint : MonoBehaviour
{
	public UIPanel ParentPanel;
	
	public UILabel HintPrefab;

	public Vector2 Position;

	public string Key;

	private UILabel CurrentHint;

	void OnHover (bool isOver)
	{
		//Create a hint label while hovering, destroy it when the pointer leaves
		if(isOver)
		{
	        CurrentHint = Instantiate(HintPrefab);
			// With no panel assigned, two named scene objects are tried in order, and the panel
			// found stays cached in ParentPanel for later hovers.
			ParentPanel = ParentPanel ?? GameObject.Find("Panel - Black Bars")?.GetComponent<UIPanel>();
			ParentPanel = ParentPanel ?? GameObject.Find("Panel - HUD Layer")?.GetComponent<UIPanel>();
			CurrentHint.transform.parent = ((ParentPanel!=null) ? ParentPanel.gameObject.transform : transform);
			CurrentHint.transform.localScale = HintPrefab.transform.localScale;
		    CurrentHint.transform.position = transform.position;
			// Position is an offset from the hovered object's position, applied in the parent's
			// local space.
			CurrentHint.transform.localPosition += (Vector3)Position;
			CurrentHint.gameObject.GetComponent<I2.Loc.Localize>().SetTerm(Key);
		}
		else if (CurrentHint != null)
		{
			Destroy(CurrentHint.gameObject);
			CurrentHint = null;
		}
	}

	void OnPress (bool isDown)
    {
		if (!isDown && CurrentHint != null)
		{
			Destroy(CurrentHint.gameObject);
			CurrentHint = null;
		}
    }

	public void SetKey(Runes rune)
	{
		Key = "Rune_" + rune.ToString();
	}

    public void SetKey(string key)
    {
        Key = key;
    }
}
