 /*
  * Holds the slots of one robot tab or the backpack; their order fixes backpack indices.
  */
 using UnityEngine;

public class SlotsWindow : MonoBehaviour
{
    public ProfileSlot[] slots;
}
