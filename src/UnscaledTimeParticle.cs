using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour 
{

    ParticleSystem particles;

    void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        // When the game is nearly paused, the particles advance by real elapsed time, including
        // child systems, without restarting.
        if (Time.timeScale < 0.01f)
            particles.Simulate(Time.unscaledDeltaTime, true, false);

    }
}
