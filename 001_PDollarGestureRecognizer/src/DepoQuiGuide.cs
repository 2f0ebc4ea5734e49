/*
 * Only forwards Init to GuideController.
 */
using UnityEngine;

public class DepoQuiGuide : GuideController
{
    public override void Init()
    {
        base.Init();
    }
}
