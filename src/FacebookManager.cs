/*
 * Abstract base for the social login manager, exposed as a lazily created singleton whose concrete
 * type is always FacebookManagerImpl. Subclasses raise EventLogin and EventFriendDataUpdated
 * through the protected On methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public abstract class FacebookManager : MonoBehaviour
{
	private static FacebookManager instance;

	public static FacebookManager Instance
	{
		get 
		{
			if (instance == null)
			{
				GameObject go = new GameObject("~FacebookManager");
				DontDestroyOnLoad(go);
				// The first access builds a hidden GameObject that survives scene loads, attaches
				// the implementation and gives it the fake-player asset loaded from Resources.
				// Later accesses return that same component.
				instance = go.AddComponent<FacebookManagerImpl>();
                (instance as FacebookManagerImpl).fakePlayersData = Resources.Load("Tournament/WorldFakePlayersConfigurationData", typeof(PlayersConfigurationData)) as PlayersConfigurationData;
            }

			return instance;
		}
	}

	public event Action EventFriendDataUpdated;
	public event Action EventLogin;

	protected void OnFriendDataUpdated()
	{
		if (EventFriendDataUpdated != null)
		{
			EventFriendDataUpdated();
		}
	}

	protected void OnLogin()
	{
		if (EventLogin != null)
		{
			EventLogin();
		}
	}

	public abstract void Init();
	public abstract bool IsLoggedIn();

	public abstract List<PlayerData> GetFriends();

	public abstract void ReportScore(int score);

	public abstract IEnumerator InitializationCoroutine();



}
