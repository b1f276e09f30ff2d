// Stand-in for TextMesh Pro (Unity text rendering): a dropdown, just the index of its selection.
using UnityEngine;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        public int value;
    }
}
