/*
 * Runs one play area's trash. Init collects the child spot holders, SetTrash scatters trash over a
 * random subset with random gesture sequences, and NextTrash and NextGesture step the player
 * through them. Init must come before SetTrash, which must come before NextTrash. The two stepping
 * methods call each other: each finished spot is dropped and another is activated at random until
 * none remain, and then both return false.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssoreamentoAreaHolder : LocalMonoBehaviour
{
    public int ID;
    public int levelStage;

    public AssoreamentoAreaSpotHolder[] fullHolders { get; private set; }
    public AssoreamentoAreaSpotHolder[] groundHolders { get; private set; }
    public AssoreamentoAreaSpotHolder[] waterHolders { get; private set; }

    private List<AssoreamentoAreaSpotHolder> _trashHolder;
    private int _currentTrashID = -1;
    /// <summary>
    /// Valid only once NextTrash has picked a spot.
    /// </summary>
    public AssoreamentoSceneGesturesHolder CurrentSceneGesture => _trashHolder[_currentTrashID].sceneGesture;
    private G1AssoreamentoController _controller;
    public void Init(int id, int levelStage)
    {
        this.ID = id;
        this.levelStage = levelStage;
        name = "AreaHolder#" + id.ToString("00");
        _controller = (G1AssoreamentoController)MiniGameManager;
        // Sorting by name fixes the order, so the IDs assigned below follow the child names.
        fullHolders = GetComponentsInChildren<AssoreamentoAreaSpotHolder>().OrderBy(x => x.name).ToArray();
        groundHolders = fullHolders.Where(x => x.shouldActivateNatureObj).ToArray();
        waterHolders = fullHolders.Where(x => !x.shouldActivateNatureObj).ToArray();

        for (int i = 0; i < fullHolders.Length; i++)
        {
            fullHolders[i].ID = i;
            fullHolders[i].name = name + "_" + fullHolders[i].name;
        }
    }

    public void SetTrash(int trashNumber, int gesturesNumber, GestureItem[] gestures, RectTransform gesturesParent)
    {
        List<AssoreamentoAreaSpotHolder> allHolders = fullHolders.ToList();
        // For example, 5 requested over 3 spots gives 3, so each trash lands on a distinct spot.
        if (trashNumber > allHolders.Count)
            trashNumber = allHolders.Count;

        _trashHolder = new List<AssoreamentoAreaSpotHolder>();
        for (int i = 0; i < trashNumber; i++)
        {
            // Drawing from a shrinking copy picks spots without repetition.
            int selected = Random.Range(0, allHolders.Count);
            _trashHolder.Add(allHolders[selected]);
            _trashHolder[i].name += "_Trash#" + i.ToString("00");
            _trashHolder[i].Set(true, true);
            allHolders.RemoveAt(selected);

            GestureItem[] allGestures = new GestureItem[gesturesNumber];
            for (int j = 0; j < gesturesNumber; j++)
            {
                // Gestures may repeat within a sequence. The GestureType's integer value indexes
                // gestures, so that array must follow the enum's order.
                int gesture = Random.Range(0, _controller.GestureTypes.Count);
                int gestureID = (int)_controller.GestureTypes[gesture];
                allGestures[j] = gestures[gestureID];
            }
            RectTransform gobj = new GameObject(name + "_SGH#" + i.ToString("00"), typeof(RectTransform)).GetComponent<RectTransform>();
            // With zero anchors, the anchored position set by Activate is measured from the
            // parent's bottom-left corner.
            gobj.anchorMax = gobj.anchorMin = Vector2.zero;
            AssoreamentoSceneGesturesHolder sceneGestures = gobj.gameObject.AddComponent<AssoreamentoSceneGesturesHolder>();
            sceneGestures.Set(allGestures, gesturesParent);
            sceneGestures.gameObject.SetActive(false);

            _trashHolder[i].sceneGesture = sceneGestures;
        }
    }

    public bool NextTrash()
    {
        if (_trashHolder.Count <= 0)
            return false;

        _currentTrashID = Random.Range(0, _trashHolder.Count);
        Vector3 position = Camera.main.WorldToScreenPoint(_trashHolder[_currentTrashID].transform.position);
        // Screen pixels are scaled by the controller's factors before use as an anchored position.
        position.x *= _controller.wFactor;
        position.y *= _controller.hFactor;
        position.z = 0;
        _trashHolder[_currentTrashID].Activate(position);
        _controller.gestureGroupComplete = true;
        return NextGesture();
    }

    public bool NextGesture()
    {        
        if (!_trashHolder[_currentTrashID].NextGesture())
        {
            _trashHolder.RemoveAt(_currentTrashID);
            return NextTrash();
        }
        return true;
    }

}
