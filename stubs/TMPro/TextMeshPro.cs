// Stand-in for TextMeshPro (TMPro): a text component that keeps its text. Nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
    }
}
