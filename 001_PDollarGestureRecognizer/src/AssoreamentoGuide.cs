/*
 * Adds nothing to GuideController; Init just forwards to the base class.
 */
using V_AnimationLib;

public class AssoreamentoGuide : GuideController
{
    public override void Init()
    {
        base.Init();
    }
}
