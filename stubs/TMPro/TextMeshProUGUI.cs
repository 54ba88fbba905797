// Stand-in for TextMesh Pro's UI text component: it holds the text that it shows. Not TextMesh Pro.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text { get; set; } = "";
    }
}
