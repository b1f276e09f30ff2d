// Stand-in for TextMesh Pro (Unity text rendering): a UI text component, just its text and its
// colour from Graphic.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = string.Empty;
    }
}
