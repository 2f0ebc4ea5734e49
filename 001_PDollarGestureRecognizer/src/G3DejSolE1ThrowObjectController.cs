/*
 * Tutorial step that enables shooting and character movement. It spawns one object of the
 * controller's first configured type, one unit right of the spawn point, and sends it along the
 * controller's bezier. The object gets EventFinished as its destroy callback, so breaking it ends
 * the step. EventFinished re-pauses time, and a skip first destroys any spawned object.
 */
using UnityEngine;
using System.Linq;

public class G3DejSolE1ThrowObjectController : GuideEventController
{
    #region Local
    public KinectCharacter character;

    DejSolObjHolder go;
    #endregion

    #region Delegate && Events
    public override void StartEvent()
    {
        base.StartEvent();
        InstantiateObject();

        TimeManager.SetPause(false, true);

        character.CurrentChar.canMove = true;
    }
    #endregion

    #region Methods
    public void InstantiateObject()
    {
        G3DejetosSolidosController manager = (G3DejetosSolidosController)MiniGameManager;
        manager.canShot = true;

        // Uses the first configured type; a missing prefab entry leaves prefab null.
        DejSolObjType type = manager.ObjsTypes[0];
        G3DejSolObjsPrefabs prefab = manager.objsPrefabs.FirstOrDefault(x => x.Type == type);

        go = Instantiate(prefab.Prefab);
        go.transform.SetParent(manager.trnHolderItens);
        go.transform.localPosition = manager._spawnPos + Vector3.right;
        go.transform.localRotation = Quaternion.identity;
        // This is the tutorial Init overload, which leaves resistance at 0, so a single hit
        // destroys the object.
        go.GetComponent<DejSolObjHolder>().Init(EventFinished);
        go.GetComponent<MoveObject>().Init(manager.bezier, true);
    }

    public override void EventFinished()
    {
        TimeManager.SetPause(true, true);

        base.EventFinished();
    }

    public override void OnSkip()
    {
        if (go)
            Destroy(go.gameObject);

        EventFinished();
    }
    #endregion
}
