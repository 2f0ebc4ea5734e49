using UnityEngine;

/// <summary>
/// The liquid dirt of one tank: hidden while the tank is clean. A plant on the tank cleans it on
/// game time; when its health reaches zero it hides and tells the holder once.
/// </summary>
public class TratBioDejLiquido : TratBioObject
{
    /// <summary>
    /// Health removed per second of game time while a plant cleans it.
    /// </summary>
    [Range(0f, 1f)]
    public float cleaningPerSecond = 0.25f;

    public float health { get; private set; }
    public bool isCleaning { get; private set; }

    public override void Init(TratBioObjectHolder holder)
    {
        base.Init(holder);
        // The holder counts as dirty while this object is active.
        gameObject.SetActive(false);
    }

    public void Activate(float health)
    {
        this.health = health;
        isCleaning = false;
        gameObject.SetActive(true);
    }

    public void SetCleaning(bool cleaning)
    {
        isCleaning = cleaning;
    }

    public void Disable()
    {
        isCleaning = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!isCleaning)
            return;

        health -= cleaningPerSecond * TimeController.deltaTime;
        if (health <= 0f)
        {
            // Hidden first, so the holder reads clean when it reports the cleaning.
            Disable();
            _holder.CleaningCompleted();
        }
    }
}
