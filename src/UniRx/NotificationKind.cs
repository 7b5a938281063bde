/*
 * Names the three notification kinds matching IObserver's OnNext, OnError and OnCompleted.
 */
namespace UniRx
{
	public enum NotificationKind
	{
		OnNext, OnError, OnCompleted
	}
}
