/*
 * Closing dialogue controller that runs Init on Start and pauses time. It subscribes
 * LoadSceneConfigured to OnFinish, and on Exit it records this scene as last loaded and unpauses.
 */
using UnityEngine;

public class EncerramentoController : DialogueController
{
    void Start()
    {
        Init();
        TimeManager.SetPause(true, false);
    }

    public override void Init()
    {
        OnFinish += LoadSceneConfigured;

        base.Init();
    }

    public override void Exit()
    {
        MenuController.LAST_SCENE_LOADED = ScenesName.SCN_Encerramento;
        TimeManager.SetPause(false, false);

        base.Exit();
    }
}
