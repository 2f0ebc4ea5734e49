/*
 * Keeps child particle systems and legacy emitters in step with the game time scale. Awake
 * collects them, subscribes to the time manager's change event and applies it once: simulation
 * speed follows the game time scale, and emitters run only while the game is not paused. During
 * dialogue the event does nothing. Update instead runs the particles at Unity's own time scale and
 * enables the emitters.
 */
using UnityEngine;

public class ParticleTimeSync : LocalMonoBehaviour {

	ParticleSystem[]	particles;
	ParticleEmitter[]	emitters;
	TimeController		_timeController;

	public void Awake()
	{
		particles = GetComponentsInChildren<ParticleSystem>();
		emitters = GetComponentsInChildren<ParticleEmitter>();
		_timeController = TimeManager;
		_timeController.OnTimeScaleChanged += UpdateParticleTimer;
		UpdateParticleTimer();
	}

	public void UpdateParticleTimer()
    {
        if (GameController.IsOnDialoge)
        {
            return;
        }
        
		for(int i = 0; i < particles.Length; i++)
		{
			var mainModule = particles[i].main;
			mainModule.simulationSpeed = TimeController.timeScale;
		}

        for (var i = 0; i < emitters.Length; i++)
        {
            emitters[i].enabled = !TimeController.GamePaused;
        }
    }

    void Update()
    {
        if (GameController.IsOnDialoge)
        {
            for(int i = 0; i < particles.Length; i++)
            {
                var mainModule = particles[i].main;
                mainModule.simulationSpeed = Time.timeScale;
            }
            
            for (var i = 0; i < emitters.Length; i++)
            {
                // The value is always true inside this branch.
                emitters[i].enabled = GameController.IsOnDialoge;
            }
        }
    }

	public void OnDestroy()
	{
		_timeController.OnTimeScaleChanged -= UpdateParticleTimer;
	}
}
