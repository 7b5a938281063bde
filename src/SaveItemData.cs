/// <summary>
/// Holds one saved item's id, name and count.
/// </summary>
public class SaveItemData
{
    public int id;
    public string name;
    public int number;
}
