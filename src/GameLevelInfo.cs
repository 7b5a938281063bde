/// <summary>
/// Plain data record: an int level, three float tuning values and an int ballAmount, with no
/// behavior.
/// </summary>
public class GameLevelInfo
{
	public int level;
	public float hitbackcount;
	public float ballSpeed;
	public float getupparam;
	public int ballAmount;
}
