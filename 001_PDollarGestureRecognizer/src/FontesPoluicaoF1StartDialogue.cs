/*
 * Dialogue step that adds no behaviour: Init, Exit and NextDialogue each just call the base.
 */
using UnityEngine;

public class FontesPoluicaoF1StartDialogue : DialogueController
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
