/*
 * Registers every child configuration by its key in Awake and looks them up later; a duplicate key
 * makes Dictionary.Add throw, and an unknown key returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameBalanceConfigurations : MonoBehaviour
{
	private Dictionary<string, GameBalanceConfiguration> config = new Dictionary<string, GameBalanceConfiguration>();

	private void Awake()
	{
		foreach (GameBalanceConfiguration gameBalanceConfiguration in GetComponentsInChildren<GameBalanceConfiguration>())
		{
			config.Add(gameBalanceConfiguration.key, gameBalanceConfiguration);
		}
	}

	public GameBalanceConfiguration GetConfiguration(string key)
	{
		if (!config.ContainsKey(key))
		{
			return null;
		}
		return config[key];
	}
}
