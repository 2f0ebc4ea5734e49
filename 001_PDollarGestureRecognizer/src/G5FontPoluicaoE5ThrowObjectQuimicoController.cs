/*
 * Tutorial step that spawns an object, enables throwing and movement with time running, and
 * finishes when that object is absorbed, turning movement off. Finishing before StartEvent is held
 * in isFineshed until StartEvent runs. Skipping destroys the object and ends the step.
 */
using System.Linq;
using UnityEngine;

public class G5FontPoluicaoE5ThrowObjectQuimicoController : GuideEventController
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
        manager.canThrow = true;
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
        // Movement is disabled as on a normal finish.
        PlayerMoviment.enabled = false;
        base.EventFinished();
    }

    public override void EventFinished()
    {
        PlayerMoviment.enabled = false;
        if (isStarted)
            base.EventFinished();
        else
            isFineshed = true;
    }

    private void SpawnObject()
    {
        // The prefab type comes from the level's ObjsTypes at index (int)tipo - 1, so a tipo of
        // value 3 reads ObjsTypes[2]. A type absent from _objectsToSpawn makes FirstOrDefault
        // return null.
        var objType = manager.ObjsTypes[(int)tipo - 1];
        var prefab = manager._objectsToSpawn.FirstOrDefault(x => x.tipoDePoluicao == objType);

        instance = Instantiate(prefab);
        instance.name = "#" + prefab.name + "E4";
        instance.transform.SetParent(manager.trnObjectsParent);
        instance.transform.position = position.position;

        // The object is offset left by its size and flattened to local y zero before Init with
        // speed 0.
        instance.transform.localPosition -= Vector3.right * instance.size;
        instance.transform.localPosition -= Vector3.up * instance.transform.localPosition.y;

        instance.Init(0, 0, Vector3.right);
    }
}
