/*
 * Tutorial step that spawns an object, enables player movement, and finishes when that object is
 * absorbed, disabling movement again. Unlike the E5 step, it leaves the pause state and canThrow
 * as they are. A finish before StartEvent is deferred through isFineshed, and skipping destroys
 * the object and ends the step.
 */
using System.Linq;
using UnityEngine;

public class G5FontPoluicaoE6ThrowObjectAlgasController : GuideEventController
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
        PlayerMoviment.enabled = true;
        manager.character.CurrentChar.canMove = true;
    }

    public override void OnSkip()
    {
        if (instance)
            Destroy(instance.gameObject);
        // Movement is disabled as on a normal finish.
        PlayerMoviment.enabled = false;
        base.EventFinished();
    }
    public override void StartEvent()
    {
        base.StartEvent();
        isStarted = true;
        if (isFineshed)
            EventFinished();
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
        // Same 1-based lookup into ObjsTypes as the other spawning steps: a tipo of value 1 reads
        // ObjsTypes[0].
        var objType = manager.ObjsTypes[(int)tipo - 1];
        var prefab = manager._objectsToSpawn.FirstOrDefault(x => x.tipoDePoluicao == objType);

        instance = Instantiate(prefab);
        instance.name = "#" + prefab.name + "E4";
        instance.transform.SetParent(manager.trnObjectsParent);
        instance.transform.position = position.position;

        // The object is moved left by its size and down to local y zero; speed 0 keeps it still
        // until it is thrown.
        instance.transform.localPosition -= Vector3.right * instance.size;
        instance.transform.localPosition -= Vector3.up * instance.transform.localPosition.y;

        instance.Init(0, 0, Vector3.right);
    }
}
