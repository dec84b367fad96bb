// Stand-in for the TextMeshPro package: only the UI text component's text the game sets; plain code, not the vendor's.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; }
    }
}
