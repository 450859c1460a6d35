// Stand-in for TextMeshPro (TMPro), not to be had here: a world-space text component that holds its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
