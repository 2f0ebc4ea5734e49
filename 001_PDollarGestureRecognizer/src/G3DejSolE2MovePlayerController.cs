/*
 * Tutorial step that unpauses time and enables player movement. It finishes when a Player-tagged
 * collider enters this object's trigger while the step is waiting. Finishing or skipping disables
 * PlayerMoviment again and re-pauses time.
 */
using UnityEngine;

public class G3DejSolE2MovePlayerController : GuideEventController
{
    #region Events
    public override void StartEvent()
    {
        base.StartEvent();

        TimeManager.SetPause(false, true);

        PlayerMoviment.enabled = true;

        G3DejetosSolidosController manager = (G3DejetosSolidosController)MiniGameManager;
        manager.character.CurrentChar.canMove = true;
    }
    #endregion

    #region Methods
    private void OnTriggerEnter(Collider other)
    {
        // The IsWaiting check ignores the player crossing the trigger before the step starts or
        // after it ends.
        if(IsWaiting)
        {
            if (other.tag == "Player")
            {
                EventFinished();
            }
        }
    }

    public override void EventFinished()
    {
        PlayerMoviment.enabled = false;

        TimeManager.SetPause(true, true);
        base.EventFinished();
    }

    public override void OnSkip()
    {
        EventFinished();
    }
    #endregion
}
