/*
 * Deactivates the particle system's object when its position falls more than 10% of the viewport
 * outside the main camera's view, and reactivates it once it comes back.
 */
using UnityEngine;

public class ParticleSystemCulling : MonoBehaviour
{

    public ParticleSystem particles;

    Camera camera;

    void Awake()
    {
        this.camera = Camera.main;
    }

    void Update()
    {
        Vector3 pos = camera.WorldToViewportPoint(particles.transform.position);
        bool offScreen = pos.x < -0.1 || pos.x > 1.1 || pos.y > 1.1 || pos.y < -0.1;
        if(particles.gameObject.activeSelf != !offScreen)
        {
            particles.gameObject.SetActive(!offScreen);
        }
    }
}
