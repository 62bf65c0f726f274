// Stand-in for TextMesh Pro (namespace TMPro): text components that hold their text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshPro : TMP_Text { }
}
