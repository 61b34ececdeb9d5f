/// <summary>
/// Pairs a score value with optional details of the collectable.
/// </summary>
public struct ScoreInfo{
	public CollectableInfo? info;
	public int score;

	public ScoreInfo(CollectableInfo? info, int score){
		this.info = info;
		this.score = score;
	}
			
}
