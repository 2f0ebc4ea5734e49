/*
 * First tutorial step: on load it spawns a still object, and once started it finishes after delay
 * seconds. The spawned object is handed to the move-and-grab step, which needs it when that step
 * loads.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class G5FontPoluicaoE1ShowObjectController : GuideEventController
{
    public Transform position;
    public FontesDePoluicaoTipo tipo;
    public float delay;
    public G5FontPoluicaoE2MoveAndGrabObjectController nextEvent;
    private G5FontesDePoluicaoController manager;
    private FontesPoluicaoObject instance;

    Coroutine _coroutine;

    public override void LoadEvent()
    {
        base.LoadEvent();
        manager = (G5FontesDePoluicaoController)MiniGameManager;
        SpawnObject(999);
    }

    public override void StartEvent()
    {
        base.StartEvent();
        _coroutine = StartCoroutine(DelayCall(delay));
    }


    private IEnumerator DelayCall(float time)
    {
        yield return new WaitForSeconds(time);
        EventFinished();
    }


    public override void OnSkip()
    {
        if (_coroutine != null)
            StopCoroutine(_coroutine);
        if (instance)
            Destroy(instance.gameObject);
        base.EventFinished();
    }

    private void SpawnObject(int id)
    {
        // tipo is a 1-based index into the level's ObjsTypes, so a tipo of value 2 picks
        // ObjsTypes[1], and the prefab follows that type.
        var objType = manager.ObjsTypes[(int)tipo - 1];
        var prefab = manager._objectsToSpawn.FirstOrDefault(x => x.tipoDePoluicao == objType);

        instance = Instantiate(prefab);
        instance.name = "#" + prefab.name + id;
        instance.transform.SetParent(manager.trnObjectsParent);
        instance.transform.position = position.position;

        // The object is shifted left by its size and dropped to local y zero; Init with speed 0
        // keeps it in place.
        instance.transform.localPosition -= Vector3.right * instance.size;
        instance.transform.localPosition -= Vector3.up * instance.transform.localPosition.y;

        instance.Init(id, 0, Vector3.right);
        nextEvent.instance = instance;
    }
}
