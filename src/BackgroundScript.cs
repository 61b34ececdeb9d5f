using UnityEngine;

/// <summary>
/// One stage background; it is shown from its start position when a stage restarts and hidden on
/// reset.
/// </summary>
public class BackgroundScript : MonoBehaviour
{
	Vector3 startPosition;

	void Awake()
	{
		startPosition = transform.localPosition;
	}

	public void OnRestartStage()
	{
		transform.localPosition = startPosition;
		gameObject.SetActive(true);
	}

	public void Reset()
	{
		transform.localPosition = startPosition;
		gameObject.SetActive(false);
	}
}
