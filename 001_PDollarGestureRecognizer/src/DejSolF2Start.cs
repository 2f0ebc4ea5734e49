/*
 * Tutorial step whose Init, Exit and NextDialogue only forward to the TutorialController base and
 * that registers no events of its own.
 */
using UnityEngine;

public class DejSolF2Start : TutorialController
{
    #region Initialization
    public override void Init()
    {
        base.Init();
    }
    public override void Exit()
    {
        base.Exit();
    }
    public override void NextDialogue()
    {
        base.NextDialogue();
    }
    #endregion
}
