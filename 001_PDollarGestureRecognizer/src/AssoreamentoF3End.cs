/*
 * Dialogue controller whose Init, Exit and NextDialogue only defer to the base.
 */
using UnityEngine;

public class AssoreamentoF3End : DialogueController {

	public override void Init (){
		base.Init();
	}

	public override void Exit (){	
		base.Exit();
	}

	public override void NextDialogue (){
		base.NextDialogue();
	}
}
