/*
 * Guide controller for this scene; its Init only runs the GuideController base initialization.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FontesPoluicaoGuide : GuideController
{
    public override void Init()
    {
        base.Init();
	}
}
