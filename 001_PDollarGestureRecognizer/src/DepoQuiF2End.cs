/*
 * Forwards Init, Exit and NextDialogue unchanged to DialogueController, giving this dialogue its
 * own component type.
 */
using UnityEngine;

public class DepoQuiF2End : DialogueController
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
