/*
 * Adds Empty to OnFinish before base Init; Exit and NextDialogue just defer to base.
 */
using UnityEngine;

public class AssoreamentoF1StartDialogue : DialogueController {
	
	public override void Init (){
		OnFinish += Empty;
		base.Init();
	}

	public override void Exit (){	
		base.Exit();
	}

	public override void NextDialogue (){
		base.NextDialogue();
	}
}
