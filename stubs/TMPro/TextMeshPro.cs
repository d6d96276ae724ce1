// Stand-ins for TextMesh Pro's TMP_Text and TextMeshPro: a text, its colour and face colour, held only.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public Color32 faceColor = Color.white;
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
