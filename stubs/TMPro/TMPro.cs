// Stand-in for TextMeshPro (TMPro): the text components src/ uses. `text` keeps what was written, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [SerializeField] protected string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
