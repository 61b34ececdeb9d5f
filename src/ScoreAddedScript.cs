/*
 * Shows a plus-value popup whose opacity and scale come from per-value tables, then plays the
 * Effect animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreAddedScript : MonoBehaviour {

    public float[] opacities = new float[] {
        1f
    };

    public float[] scales = new float[] {
        1f
    };

    Text text;
    Animator animator;

    CanvasGroup canvasGroup;

    private void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        text = GetComponentInChildren<Text>();
        animator = GetComponent<Animator>();
    }

    public void Show(int value) {
        text.text = "+" + value.ToString();
        // Values index the table starting at 1, and values past its end reuse the last entry; for
        // example, 5 with three opacities uses opacities[2].
        canvasGroup.alpha = value <= opacities.Length ? opacities[value - 1] : opacities[opacities.Length - 1];

        transform.localScale = Vector3.one * (value <= scales.Length ? scales[value - 1] : scales[scales.Length - 1]);

        animator.Play("Effect");
    }
}
