/*
 * Holds the online-service entry points (connecting, leaderboards, score submission, app rating)
 * behind a singleton found by the "Services" tag. Connect, the leaderboard and score methods, and
 * the connection handlers wrap their work in try/catch blocks that report the method name and
 * exception message through LogError instead of letting the exception propagate. Sign-in state is
 * persisted through GameStatePrefs when a player connects or disconnects.
 */
using UnityEngine;
using System;

public class ServicesController : MonoBehaviour
{
    private static ServicesController _instance = null;

    /// <summary>
    /// The scene needs an object tagged "Services"; it is found on first access and cached.
    /// </summary>
    public static ServicesController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindGameObjectWithTag("Services").GetComponent<ServicesController>();
            }
            return _instance;
        }
    }

    private Action onConnectFinishedCallback;
    private bool connecting = false;

    void Awake()
    {
    }

    void Start()
    {
        
    }

    void Update()
    {
        if(connecting)
        {
            
        }
    }

    public void Connect(Action callback)
    {
        try {
            
        }
        catch (System.Exception ex)
        {
            LogError("Connect", ex);
        }
                
    }

    private void OnPlayerConnected()
    {
        try {
            // The signed-out flag is saved before syncing, so it persists even if
            // SynchronizeLeaderboards throws.
            GameStatePrefs.SaveUserSignedOut(false);
            SynchronizeLeaderboards();
        }
        catch (System.Exception ex)
        {
            LogError("OnPlayerConnected", ex);
        }
    }

    private void SynchronizeLeaderboards()
    {
    }

    private void OnPlayerDisconnected()
    {
        try
        {
            GameStatePrefs.SaveUserSignedOut(true);
        }
        catch (System.Exception ex)
        {
            LogError("OnPlayerDisconnected", ex);
        }
    }

    public void ShowLeaderboard()
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            LogError("ShowLeaderboard", ex);
        }
    }

    public void ShowStageLeaderboard(int stageNum)
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            LogError("ShowStageLeaderboard", ex);
        }
    }

    public bool IsConnected()
    {        
        return false;
    }

    public void SubmitScore(long score)
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            LogError("SubmitScore", ex);
        }
    }

    public void RateApp()
    {
    }

    void LogError(string method, System.Exception ex)
    {
        // Produces output such as "ServicesController - SubmitScore:" followed by the message;
        // only the message is logged, not the stack trace.
        Debug.LogError(string.Format("ServicesController - {0}:{1}", method, ex.Message));
    }

    public static bool CheckInternetConnection()
    {
        return true;
    }
}
