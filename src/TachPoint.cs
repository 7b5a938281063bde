/*
 * On start, routes its NGUI press events to Pressed and parses the position id from the second
 * group of its object name, so Col_O_2 gives 2.
 */
using System.Text.RegularExpressions;

using UnityEngine;
using UniRx;

class TachPoint : ObservableMonoBehaviour {
	protected int mPositionId;

	public override void Start() {
		Awake();

		var bridge = base.GetComponent<NGUIEventBridge>();
		bridge.onPress = this.Pressed;
		var reg = (new RegMatcher()).Match(base.name, @"^Col_(I|O)_([0-4])$");
		mPositionId = int.Parse(reg.Result.Groups[2].Value);
	}

	protected void Pressed(bool isDown) {
		if (isDown) {
		}
	}
}
