/*
 * Polls the scene's life every frame and, only on a change, plays gauge animations between the old
 * and new life; disposed on destroy.
 */
using UnityEngine;
using UniRx;


public class Header : ObservableMonoBehaviour {

	[SerializeField] protected Animation[] LifeGauge;

	protected int mPrevLife = 0;
	protected CompositeDisposable mEventResources = new CompositeDisposable();



	public override void OnDestroy() {
		base.OnDestroy();	
		StopListening();
	}

	public void StartListening(GameScene scene) {

		//ライフが変わったときだけ再生
		EveryUpdate()
		.Select(_ => scene.Life)
		.DistinctUntilChanged()
		.Subscribe(life => {
			// Example: life drops from 3 to 1, so to is 2 and index is 3, playing slots 2 and 3;
			// life outside 0 to 4 plays nothing.
			int index = (4 - life);
			if(0 <= index && 5 > index) {
				int to = (5 - mPrevLife);
				for(int i = to;i <= index; i++) {
					LifeGauge[i].Play();
				}
			}
			mPrevLife = life;
		})
		.AddTo(mEventResources);
	}

	protected void StopListening() {
		mEventResources.Dispose();
		mEventResources.Clear();
	}
}
