// Stand-in for the UniRx library written for this project: Unit, the value of a signal that carries no data.
namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}
}
