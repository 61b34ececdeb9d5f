/*
 * Spawns pooled cloud objects on a random timer and slides each one horizontally across the view.
 * Update counts down a delay on TimeController's clock and calls SpawnRandom, which picks a prefab
 * and hands it to SpawnCloud. SpawnCloud picks a height relative to the camera or this object and
 * may reject it against the optional Y bounds. It then chooses the start and end X, places and
 * scales a pooled instance, and tweens its local X. When the tween completes, the instance goes
 * back to the pool.
 */
using UnityEngine;

public class CloudsSpawnerScript : MonoBehaviour 
{
	public float minX = -3f;
	public float maxX = 3f;
	public float maxY = 3.5f;
	public float minTime = 5f;
	public float maxTime = 7f;
	
	public GameObject[] prefabs;
	public float minY;
	public float z;
	
	public bool relativeToCamera = true;
	public bool randomDirection = true;
	public float minDelay = 2f;
	public float maxDelay = 5f;
	public float minScale = 0.85f;
	public float maxScale = 1.2f;
	
	public float yTopScreen = 3f;
	public Camera cam;
	
	private float currentDelay;
	
	public float minYToSpawn;
	public float maxYToSpawn;
	
	public Transform parent;
	
	void Awake()
	{
		// The main camera is only looked up when no camera was assigned. An assigned camera is
		// used by SpawnCloud even when relativeToCamera is false.
		if (relativeToCamera && cam == null)
			cam = Camera.main;
	}
	
	void Update()
	{
		// currentDelay starts at 0, so the first cloud spawns on the first frame. The delay is
		// rerolled even when SpawnCloud rejects the height, so a rejected spawn waits a full new
		// delay.
		currentDelay -= TimeController.Instance.DeltaTime;
		
		if (currentDelay <= 0)
		{
			SpawnRandom();
			currentDelay = Random.Range(minDelay, maxDelay);
		}
	}
	
	private void SpawnRandom()
	{
		// prefabs must hold at least one entry, because Random.Range with an int upper bound of 0
		// returns 0 and the index would fail.
		SpawnCloud(prefabs[Random.Range(0, prefabs.Length)]);
	}
	
	private void SpawnCloud(GameObject prefab)
	{
		// y is an offset added to the camera's or this object's height, not a world coordinate.
		// yTopScreen below compares against this offset.
		float y = Random.Range(minY, maxY);
		
		float localY = 0;
		if(cam != null)
		{
			localY = cam.transform.position.y + y;
		}
		else
		{
			localY = transform.position.y + y;
		}
		
		// A bound of 0 means no bound, so a real limit of exactly 0 cannot be expressed.
		if(minYToSpawn != 0 && localY < minYToSpawn)
			return;
		
		if(maxYToSpawn != 0 && localY > maxYToSpawn) 
			return;
		
		float localMinX = minX;
		float localMaxX = maxX;
		
		// Swapping the bounds reverses the travel, for example from -3 to 3 into 3 to -3, with
		// half probability.
		if (randomDirection && Random.value < 0.5f)
		{
			localMinX = maxX;
			localMaxX = minX;
		}
		
		// Clouds spawned above yTopScreen start at a random X between the bounds instead of at an
		// edge, so they appear partway across. They still travel to localMaxX.
		if (yTopScreen != 0 && y > yTopScreen)
		{
			localMinX = Random.Range(minX, maxX);
		}
		
		GameObject instance = PoolManager2.Spawn(prefab);
		if(parent != null)
		{
			instance.transform.SetParent(parent);
			instance.layer = parent.gameObject.layer;
			// With a parent, z is treated as an offset from the parent's depth, and the instance
			// takes the parent's layer.
			instance.transform.position = new Vector3(localMinX, localY, parent.transform.position.z + z);
		}
		else
			instance.transform.position = new Vector3(localMinX, localY, z);
		instance.transform.localScale = Vector3.one * Random.Range(minScale, maxScale);
		
		// The tween lasts between minTime and maxTime seconds. The instance itself is passed as
		// the completion parameter, so each callback returns its own cloud to the pool.
		LeanTween.moveLocalX(instance, localMaxX, Random.Range(minTime, maxTime)).setOnComplete((obj) => 
		{
			PoolManager2.ReturnToPoolOrDestroy((GameObject)obj);
		}).setOnCompleteParam(instance);
	}
}
