/*
 * A clickable grid cell that holds either a dirty-liquid spot over water or a plant, and links
 * them to the minigame controller. Set is called with one of the two; a plant's Init calls back
 * into SetPlant, so the plant registers itself here. Hovering reports the cell to the controller,
 * and a click grabs its plant. A plant placed on an active spot starts its cleaning, whose
 * completion reaches the controller through SpotCleared. Tutorial hooks swap these outcomes for
 * one-shot callbacks.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TratBioObjectHolder : LocalMonoBehaviour
{
    public int ID { get; private set; }
    public bool isOverWater { get; private set; }
    /// <summary>
    /// The cell counts as dirty only while a spot exists and its GameObject is active, so a
    /// disabled spot reads as clean.
    /// </summary>
    public bool isDirty { get { return _dirty && _dirty.gameObject.activeSelf; } }
    public bool hasPlant { get { return _plant != null; } }
    public ParticleSystem particle;

    internal TratBioDejLiquido _dirty;
    internal TratBioPlant _plant;
    internal bool isBlocked;
    private G6TratamentoBiologicoController _controller;
    private bool waitingTutorialPlant;
    private System.Action waitingTutorialPlantCallBack;
    private bool waitingCleaningPlant;
    private System.Action waitingCleaningPlantCallBack;

    private void Start()
    {
        _controller = (G6TratamentoBiologicoController)MiniGameManager;
        // Cells start blocked, and clicks do nothing until the internal isBlocked field is
        // cleared.
        isBlocked = true;
    }

    public void Set(int id, TratBioDejLiquido dirty)
    {
        ID = id;
        isOverWater = true;
        _dirty = dirty;
        _dirty.Init(this);
    }

    public void Set(int id, TratBioPlant plant)
    {
        ID = id;
        isOverWater = false;
        _plant = plant;
        _plant.Init(this);
    }

    public void SetDirty(float health)
    {
        // Plant cells have no spot, so on them this call does nothing.
        if (_dirty)
        {
            _dirty.Activate(health);
        }
    }

    public void SetDirtyTutorial(float health)
    {
        // Unlike SetDirty there is no check here, so this must only be called on a water cell that
        // has a spot.
        _dirty.Activate(health);
    }

    public void RemoveDirtyTutorial()
    {
        _dirty.Disable();
    }

    public void WaitingTutorialPlant(System.Action eventFineshed)
    {
        waitingTutorialPlant = true;
        waitingTutorialPlantCallBack = eventFineshed;
    }

    public void RemoveWaitingTutorialPlant()
    {
        waitingTutorialPlant = false;
        waitingTutorialPlantCallBack = null;
    }

    public void SetTutorialCleaning(System.Action eventFineshed)
    {
        _dirty.SetCleaning(_plant != null);
        waitingCleaningPlant = true;
        waitingCleaningPlantCallBack = eventFineshed;
    }

    public void RemoveTutorialCleaning()
    {
        _dirty.SetCleaning(false);
        waitingCleaningPlant = false;
        waitingCleaningPlantCallBack = null;
    }

    public void CleaningCompleted()
    {
        if (waitingCleaningPlant)
        {
            // The flag is cleared before the callback, so the callback runs once and later
            // completions go to SpotCleared.
            waitingCleaningPlant = false;
            waitingCleaningPlantCallBack();
        }
        else
        {
            _controller.SpotCleared();
        }
    }
    
    public void SetPlant(TratBioPlant plant)
    {
        _plant = plant;
        if (waitingTutorialPlant)
        {
            waitingTutorialPlant = false;
            waitingTutorialPlantCallBack();
        }
        else if (isDirty)
        {
            _dirty.SetCleaning(plant != null);
        }
    }


    public void OnMouseEnter()
    {
        _controller.SetHolder(this);
    }

    public void OnMouseExit()
    {
        _controller.ReleaseHolder(this);
    }

    public void OnMouseDown()
    {
        if (isBlocked)
            return;
        
        if (hasPlant)
        {
            // Grab calls SetPlant(null) unless the plant is locked, so a locked plant stays on
            // this holder.
            _plant.Grab();
        }
    }
}
