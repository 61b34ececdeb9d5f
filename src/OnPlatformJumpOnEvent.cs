/*
 * When the player jumps on this object's platform, activates each listed object and the platform
 * itself.
 */
using UnityEngine;

public class OnPlatformJumpOnEvent : MonoBehaviour
{
    private PlatformScript platformScript;
    public GameObject[] activateThese;

    private void Awake()
    {
        platformScript = GetComponent<PlatformScript>();
        // Requires a PlatformScript on the same object.
        platformScript.EventOnPlayerJumpOn += OnJumpOn;
    }

    public void OnJumpOn(ZoiTileScript source)
    {
        foreach (GameObject go in activateThese) {
            go.gameObject.SetActive(true);
        }
        platformScript.SetActive(true);
    }
}
