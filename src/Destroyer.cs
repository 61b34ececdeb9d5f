using UnityEngine;

public class Destroyer : MonoBehaviour {

	public float life = 1;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Uses the game's scaled time, so the lifetime counts down more slowly in slow motion.
		life -= TimeController.Instance.DeltaTime;	

		if (life < 0)
			Destroy (this.gameObject);
	}
}
