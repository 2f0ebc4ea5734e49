// Stand-in for Unity's UnityEngine.UI.InputField (outside engine code): the text typed into it.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [SerializeField] string _text = "";

        public string text { get { return _text; } set { _text = value ?? ""; } }
    }
}
