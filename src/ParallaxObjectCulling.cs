/*
 * Shows or hides the target object every frame depending on whether the camera's height lies
 * inside a configured vertical band, and keeps it hidden whenever disableLayer is set.
 */
using UnityEngine;

public class ParallaxObjectCulling : MonoBehaviour
{
    public Camera cam;
    public float minY, maxY;
    public GameObject target;
    public bool disableLayer;

    private void Awake()
    {
        if(cam == null)
        {
            cam = Camera.main;
        }
    }

    private void Update()
    {
        ApplyCulling();
    }

    void ApplyCulling()
    {
        bool visible = true;
        float y = cam.transform.position.y;

        // A bound of zero disables that check; for example minY 0 and maxY 10 hide the target only
        // while the camera is above 10.
        if(minY != 0)
        {
            if(y < minY)
            {
                visible = false;
            }
        }

        if(maxY != 0)
        {
            if (y > maxY)
            {
                visible = false;
            }
        }

        visible = visible && !disableLayer;
        if(target.gameObject.activeSelf != visible)
        {
            target.gameObject.SetActive(visible);
        }
    }
}
