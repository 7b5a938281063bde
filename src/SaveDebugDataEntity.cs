/// <summary>
/// Holds an update flag and a long value for saved debug data.
/// </summary>
public class SaveDebugDataEntity
{
	public bool updated;
    public long dummyId;
}
