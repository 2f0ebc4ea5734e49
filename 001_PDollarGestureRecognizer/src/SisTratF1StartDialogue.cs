/*
 * Dialogue controller whose Init, Exit and NextDialogue overrides only call the matching
 * DialogueController base methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SisTratF1StartDialogue : DialogueController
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
