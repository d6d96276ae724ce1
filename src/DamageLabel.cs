/*
 * Animates one floating damage or status text. It fades alpha to zero with iTween and moves the
 * label with a TweenPosition over 2.1 to 3 seconds, then destroys its GameObject when the move
 * finishes. A static field shared by all labels keeps the last vertical drift, so labels that
 * follow each other tend to alternate up and down.
 */
using UnityEngine;
using TMPro;

public class DamageLabel : MonoBehaviour
{
    public TextMeshPro label;
    private static float lastYDirection;
    private float originalAlpha = 1f;

    public void SetLabel (string text, Color color, Vector3 worldPosition, Directions direction = Directions.NONE)
    {
        SetColor (color);
        label.text = text;
        label.gameObject.SetActive (true);

        var animDuration =  3f*Random.Range (0.7f, 1f);
        Vector3 origin = worldPosition;
        origin.x += Random.Range (-0.5f, 0.5f);
        origin.y += Random.Range(-1f, 1f);
        origin.z = -99;
        var delta = Random.Range (1f, 2f);
        // Labels right of x 0 move left by 1 to 2 units and the others move right. Vertically each
        // label goes against the previous drift: with a last drift of +1.4 and a delta of 1.2,
        // newY is origin.y - 1.2.
        var newX = origin.x + ((origin.x > 0) ? delta * -1 : delta);
        var newY = origin.y + ((lastYDirection > 0) ? delta *-1 : delta);

        // A forced direction only flips the sign of the end y, which is an absolute position; the
        // drift kept for the next label is the change in y.
        if (direction == Directions.UP && newY < 0)
            newY = -newY;
        if (direction == Directions.DOWN && newY > 0)
            newY = -newY;



        lastYDirection = newY - origin.y;

        iTween.ValueTo(gameObject, iTween.Hash("from", originalAlpha, "to", 0f, "time", animDuration,  "onupdate","OnAlphaUpdate"));

        TweenPosition labelAnim = UITweener.Begin<TweenPosition> (label.gameObject, animDuration);
        labelAnim.worldSpace = false;
        labelAnim.from = origin;
        labelAnim.to = new Vector3 (newX, newY, origin.z);
        EventDelegate.Add(labelAnim.onFinished , delegate 
        {
            Destroy (gameObject);

        });
    }

    void SetColor (Color color)
    {
        label.faceColor = color;
    }

    public enum Directions{
        NONE,UP,DOWN
    };

    private void OnAlphaUpdate(float newValue)
    {
        Color c = label.color;
        c.a = newValue;
        label.color = c;
    }

}
