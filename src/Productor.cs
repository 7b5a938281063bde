/*
 * Singleton, set in Awake, for the game start and game over presentations. GameStart and GameOver
 * pass a trigger name to PlayAndWaitAnimation, which simply runs the given action right away.
 */
using UnityEngine;
using System;
using UniRx;

public class Productor : ObservableMonoBehaviour
{
	protected	float mAnimStartTime;
	protected	float mAnimLength;
	protected	IDisposable mStream;
	
	public static Productor Instance { get{ return mInstance; } }
	
	static Productor mInstance;
	
	void Awake()
	{
		mInstance = this;
	}
	
	public void Dispose()
	{
		Stop();
	}
	
	public void Stop()
	{
		// Clears mStream after disposing it, so a second Stop or Dispose call does nothing.
		if (mStream != null) {
			mStream.Dispose ();
			mStream = null;
		}
	}
		
	public void GameStart(Action action = null)
	{
		PlayAndWaitAnimation("BattleStartTap", action);
	}
	
	public void GameOver(Action action = null)
	{
		PlayAndWaitAnimation("Win", action);
	}
	
	public void PlayAndWaitAnimation(string triggerName, Action action)
	{
		if (action != null)
			action();
	}	
}
