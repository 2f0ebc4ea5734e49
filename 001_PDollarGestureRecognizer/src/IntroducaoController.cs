/*
 * A dialogue that plays the introduction. Start initialises it and calls
 * TimeManager.SetPause(true, false). Init adds LoadSceneConfigured to OnFinish before base.Init
 * runs. The background sprite is swapped when the dialogue reaches indexToChange. Exit records
 * SCN_Introducao, which makes MenuController.Init open the main menu.
 */
using V_Lib;
using UnityEngine;
using UnityEngine.UI;

public class IntroducaoController : DialogueController
{
    [Header("References")]
    public Image backgroundImage;
    public Sprite bgSprite;

    public int indexToChange;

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
        MenuController.LAST_SCENE_LOADED = ScenesName.SCN_Introducao;

        TimeManager.SetPause(false, false);
        base.Exit();
    }

    public override void OnStartDialogue()
    {
        if (currentIndex == indexToChange)
        {
            backgroundImage.overrideSprite = bgSprite;
        }
    }
}
