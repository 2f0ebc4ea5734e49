// Stand-in for Unity's UnityEngine.Events.UnityAction delegates (outside engine code): the arities the game uses.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
