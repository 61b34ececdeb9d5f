/*
 * Keeps scene-wide prefab and material references and a string-keyed integer store, all reached
 * through one lazily found static instance; Start also applies the target frame rate.
 */
using UnityEngine;
using System.Collections.Generic;

public class Global : MonoBehaviour
{
	private static Global _instance = null;

	public GameObject coinCollectedPrefab;
	public Material platformWhiteEffectMaterial;
	public GameObject coinPrefab;
	public GameObject rocketPrefab;
	public GameObject jumpMultipliedParticlesPrefab;
	public GameObject jumpMultipliedArrowsPrefab;

	Dictionary<string, int> intValues = new Dictionary<string, int>();

	public GameBalanceConfigurations gameBalance;

	public static Global Instance
	{
		get
		{
			// On first access, finds the object tagged Global and caches its component; later
			// accesses reuse the cached one.
			if (_instance == null)
			{
				GameObject globalGameObject = GameObject.FindGameObjectWithTag("Global");
				_instance = globalGameObject.GetComponent<Global>();
			}

			return _instance;
		}
	}

	void Awake()
	{
	}

	void Start()
	{
		Application.targetFrameRate = Constants.TARGET_FRAME_RATE;
	}

	public int GetIntValue(string key, int defaultValue)
	{
		// Keys that were never set return the caller's default, and that default is not stored.
		if (intValues.ContainsKey(key))
			return intValues[key];

		return defaultValue;
	}

	public void SetIntValue(string key, int value)
	{
		intValues[key] = value;
	}
}
