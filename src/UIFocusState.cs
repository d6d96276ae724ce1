using UnityEngine;

/// <summary>
/// Focus look of a tab or filter button: normal, hovered or pressed. HOVER and OVER name the same
/// state.
/// </summary>
public class UIFocusState : MonoBehaviour
{
    public enum States
    {
        NORMAL,
        HOVER,
        OVER = HOVER,
        PRESSED
    }

    public States state;

    public void SetState(States newState)
    {
        state = newState;
    }
}
