/*
 * Base for stages. On Awake it asks BackgroundController for a random background and keeps it; it
 * resets the background on restart, resets and drops it on quit, and forwards visibility to
 * BackgroundController. The other virtual members do nothing or return neutral values (zero start
 * position, no separator, can continue, zero blocks) for subclasses to override.
 */
using UnityEngine;

public class Stage : MonoBehaviour {

    BackgroundScript background;
    protected virtual void Awake()
    {
        Init();
    }

    public virtual void Init()
    {
        // Subclasses that override Init must call this base method, or no background is picked.
        background = BackgroundController.Instance.SelectRandomBackground();
    }

    public virtual void StartStage()
    {

    }

    public virtual void OnRestartStageHandler()
    {
        // This needs the background picked in Init, which QuitStage sets back to null.
        background.OnRestartStage();
    }

    public virtual void ContinueGame()
    {
        
    }

    public virtual void RestartAfterContinue()
    {

    }

    public virtual void OnPlayerSpawned(PlayerInstanceController playerInstance)
    {

    }

    public virtual Vector3 GetPlayerStartPosition()
    {
        return Vector3.zero;
    }

    public virtual bool CanContinue()
    {
        return true;
    }

    public virtual void SetDifficulty(int difficulty)
    {

    }

    public virtual void SetBlock(int block)
    {

    }

    public virtual void SetVisible(bool visible)
    {
        BackgroundController.Instance.SetVisible(visible);
    }

    public virtual void QuitStage()
    {
        if (background != null)
        {
            background.Reset();
        }
        background = null;
    }

    public virtual void SkipCurrent()
    {

    }

    public virtual void Resume(Vector2 position)
    {

    }

    public virtual ZoiTileScript SpawnSeparator(Vector3 position)
    {
        return null;
    }

    public virtual int BlocksCompleted
    {
        get
        {
            return 0;
        }
    }
}
