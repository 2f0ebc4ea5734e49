// Stand-in for TextMesh Pro's TMPro.TMP_Text and TextMeshProUGUI (outside package code): the string it shows.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string _text = "";

        public virtual string text { get { return _text; } set { _text = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
