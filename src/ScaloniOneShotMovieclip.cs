/*
 * Finds a child movie clip on Awake and destroys the whole object once that clip stops playing.
 */
using UnityEngine;

public class ScaloniOneShotMovieclip : MonoBehaviour {

    public GAF.Core.GAFMovieClip clip;

	public void Awake() {
        clip = GetComponentInChildren<GAF.Core.GAFMovieClip>();
        clip.on_stop_play += obj => {
			Destroy(gameObject);
		};
	}
}
