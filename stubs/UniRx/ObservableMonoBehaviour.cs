// Stand-in for the UniRx library written for this project: ObservableMonoBehaviour, the game's behaviour base class.
using UnityEngine;

namespace UniRx
{
	/// <summary>
	/// Empty overridable engine messages, and EveryUpdate for subclasses (a member the game's own
	/// copy of UniRx had: Header calls it unqualified).
	/// </summary>
	public class ObservableMonoBehaviour : MonoBehaviour
	{
		public virtual void Awake() { }
		public virtual void Start() { }
		public virtual void Update() { }
		public virtual void OnDestroy() { }
		public virtual void OnApplicationPause(bool pause) { }
		public virtual void OnTriggerEnter2D(Collider2D other) { }
		public virtual void OnTriggerExit2D(Collider2D other) { }

		protected IObservable<long> EveryUpdate() { return Observable.EveryUpdate(); }
	}
}
