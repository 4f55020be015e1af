// Stand-in for TextMesh Pro (TMPro): a text component that holds its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
    }
}
