// Stand-in for the WWWClient helper, written for this project: runs one request over the
// engine's WWW on its owner's coroutine and reports done, failed or timed out (disposed).
using System.Collections;
using UnityEngine;

public class WWWClient
{
	public delegate void FinishedDelegate(WWW www);
	public delegate void DisposedDelegate();

	public FinishedDelegate OnDone;
	public FinishedDelegate OnFail;
	public DisposedDelegate OnDisposed;
	public float Timeout = 30f;	// seconds of real time

	readonly MonoBehaviour mOwner;
	readonly string mUrl;

	public WWWClient(MonoBehaviour owner, string url)
	{
		mOwner = owner;
		mUrl = url;
	}

	public void Request()
	{
		mOwner.StartCoroutine(Run(new WWW(mUrl)));
	}

	IEnumerator Run(WWW www)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!www.isDone)
		{
			if (clock.Elapsed.TotalSeconds >= Timeout)
			{
				www.Dispose();
				if (OnDisposed != null) OnDisposed();
				yield break;
			}
			yield return null;
		}
		var handler = string.IsNullOrEmpty(www.error) ? OnDone : OnFail;
		if (handler != null) handler(www);
	}
}
