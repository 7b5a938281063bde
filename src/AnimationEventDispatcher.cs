/*
 * Relays each animation event's tag to one registered callback, passing itself as the sender. With
 * no callback set, the event is dropped.
 */
using UnityEngine;

/// <summary>
/// アニメーションイベントをコールバックへ中継する
/// </summary>
public class AnimationEventDispatcher : MonoBehaviour
{
	private System.Action<string, object> mCallback;

	public void SetCallback(System.Action<string, object> callback)
	{
		mCallback = callback;
	}

	//! アニメーションイベントから呼ばれる
	public void OnAnimationEvent(string tag)
	{
		if (mCallback != null) {
			mCallback(tag, this);
		}
	}
}
