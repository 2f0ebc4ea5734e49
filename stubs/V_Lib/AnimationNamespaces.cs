// Stand-in for V_Lib's animation namespaces (outside package): only imported by the game, so just markers.
namespace V_AnimationSystem
{
    internal static class V_AnimationSystemMarker { }
}

namespace V_AnimationLib
{
    internal static class V_AnimationLibMarker { }
}
