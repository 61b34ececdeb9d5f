/*
 * Full-screen flash overlay reached through a lazily found singleton tagged "FlashUI". It stays
 * inactive until Flash or FlashFast activates it, makes it opaque and raycast-blocking, and
 * restarts the matching animator state from the beginning; the animator has to call
 * OnFlashCompleted to hide it again.
 */
using UnityEngine;

public class FlashUIController : MonoBehaviour {
    
    private static FlashUIController instance;
    public Animator animator;
    public CanvasGroup canvasGroup;

    public static FlashUIController Instance
    {
        get
        {
            if(instance == null)
            {
                instance = GameObject.FindWithTag("FlashUI").GetComponent<FlashUIController>();
            }
            return instance;
        }
    }

	void Awake () {
        // Caches the singleton before deactivating, because FindWithTag does not find inactive
        // objects.
        _ = Instance;
        gameObject.SetActive(false);
	}	

    public void Flash(){
        gameObject.SetActive(true);

        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        this.animator.enabled = true;
        this.animator.Play("Flash", -1, 0f);
    }

    public void FlashFast(){
        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        canvasGroup.blocksRaycasts = true;
        this.animator.enabled = true;
        this.animator.Play("FlashFast", -1, 0f);
    }

    // callback from the animator
    public void OnFlashCompleted()
    {
        this.animator.enabled = false;
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        gameObject.SetActive(false);
    }
}
