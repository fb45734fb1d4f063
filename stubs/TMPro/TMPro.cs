// Stand-in for TextMesh Pro: a world-space text whose string the game sets; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}
