/*
 * Holds a stage's display and scoring fields and persists two of them through GameStatePrefs, with
 * Load running on Start. Highscore always reads and writes the main highscore regardless of Num,
 * while Unlocked is stored per Num.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour 
{
	public int Num = 0;
	public string Title;
	public string Subtitle;
	public int TileCount = 0;
	public bool Unlocked = false;
    public int Highscore;
    public int ScoreToComplete = 0;
    public int ScoreBase = 0;
    public int ScorePerStageBase;
	public bool AllowPlayerOutOfBounds = false;
	public int MaxMultiplier = -1;

	// Use this for initialization
	void Start () 
	{
		Load ();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    public void Load()
    {
        Highscore = GameStatePrefs.GetMainHighscore();
        Unlocked = GameStatePrefs.GetUnlocked(Num);
	}

    public void Save()
    {
        GameStatePrefs.SaveMainHighscore(Highscore);
        GameStatePrefs.SaveUnlocked(Num, Unlocked);
	}
}
