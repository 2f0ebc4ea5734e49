// Stand-in for Unity's UnityEngine.UI.Text (outside engine code): the string it shows.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] string _text = "";

        public virtual string text { get { return _text; } set { _text = value; } }
    }
}
