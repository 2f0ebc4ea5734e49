/*
 * Tutorial step that spawns an object of tipo, lets the player move with time running, and
 * finishes when that object is absorbed. A finish before StartEvent is deferred through
 * isFineshed. Unlike the E3, E5 and E6 steps, finishing or skipping here leaves player movement
 * on.
 */
using System.Linq;
using UnityEngine;

public class G5FontPoluicaoE4ThrowObjectOrganicoController : GuideEventController
{
    public Transform position;
    public FontesDePoluicaoTipo tipo;
    private G5FontesDePoluicaoController manager;
    private FontesPoluicaoObject instance;
    bool isStarted, isFineshed;

    public override void LoadEvent()
    {
        base.LoadEvent();
        manager = (G5FontesDePoluicaoController)MiniGameManager;
        SpawnObject();
        instance.AbsorbTutorial(EventFinished);
        TimeManager.SetPause(false, true);
        PlayerMoviment.enabled = true;
        manager.character.CurrentChar.canMove = true;
    }

    public override void StartEvent()
    {
        base.StartEvent();
        isStarted = true;
        if (isFineshed)
            EventFinished();
    }

    public override void OnSkip()
    {
        if (instance)
            Destroy(instance.gameObject);
        base.EventFinished();
    }

    public override void EventFinished()
    {
        if (isStarted)
            base.EventFinished();
        else
            isFineshed = true;
    }

    private void SpawnObject()
    {
        PlayerMoviment.enabled = true;

        // tipo is matched directly against the prefab types, not looked up in the level's
        // ObjsTypes.
        var prefab = manager._objectsToSpawn.FirstOrDefault(x => x.tipoDePoluicao == tipo);

        instance = Instantiate(prefab);
        instance.name = "#" + prefab.name + "E4";
        instance.transform.SetParent(manager.trnObjectsParent);
        instance.transform.position = position.position;

        // The object is placed at position, then moved left by its size and down to local y zero;
        // Init with speed 0 keeps it still.
        instance.transform.localPosition -= Vector3.right * instance.size;
        instance.transform.localPosition -= Vector3.up * instance.transform.localPosition.y;

        instance.Init(0, 0, Vector3.right);
    }
}
