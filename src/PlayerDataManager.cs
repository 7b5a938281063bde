/// <summary>
/// Internal class with no members or behaviour.
/// </summary>
class PlayerDataManager
{
}
