/// <summary>
/// Holds the KI and IV string constants as compile-time values for shared use.
/// </summary>
public static class Const
{
	public const string KI = "YOUR_KI_HERE";
	public const string IV = "YOUR_IV_HERE";
}
