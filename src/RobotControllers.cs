/*
 * Draws two on-screen buttons that shift this object's x position right or left. After each press,
 * moveX grows by 1, so later presses aim farther.
 */
using UnityEngine;

public class RobotControllers : MonoBehaviour
{
    public float moveX = 13;

    private void Start()
    {

    }

    private void OnGUI()
    {
        if (GUI.Button (new Rect (510, 175, 180, 30), "Mover direita")) {
                  Vector3 fromPosition = transform.position;
                  // The target starts from localPosition while the start point is the world
                  // position, so the two only agree when the object has no offset parent.
                  Vector3 toPosition = transform.localPosition;
                  toPosition.x += moveX;
                  moveX += 1;
        
                  // The interpolation factor is moveX times the frame time, so one press covers
                  // only part of the gap. For example, moveX 14 at 0.016 seconds moves about 22%
                  // of the way.
                  transform.position = Vector3.Lerp(fromPosition, toPosition, moveX * Time.deltaTime);
            
              }
              if (GUI.Button (new Rect (110, 235, 100, 30), "Mover esquerda")) {
                  Vector3 fromPosition = transform.position;
                  Vector3 toPosition = transform.localPosition;
                  toPosition.x -= moveX;
                  moveX += 1;
        
                  transform.position = Vector3.Lerp(fromPosition, toPosition, moveX * Time.deltaTime);
              }
    }

    private void Update()
    {


    }
}
