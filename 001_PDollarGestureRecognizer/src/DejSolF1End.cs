/*
 * Dialogue step whose Init, Exit and NextDialogue only forward to the DialogueController base.
 */
using UnityEngine;

public class DejSolF1End : DialogueController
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
