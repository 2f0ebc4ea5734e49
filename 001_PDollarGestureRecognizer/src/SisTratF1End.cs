/*
 * Dialogue controller whose Init, Exit and NextDialogue overrides only forward to the
 * DialogueController base.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SisTratF1End : DialogueController
{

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
}
