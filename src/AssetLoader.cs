/*
 * Collects distinct, non-null Resources paths, loads them synchronously in Load and serves the
 * loaded objects by path. Load stops at the first missing path and records it in error, so later
 * paths stay unloaded. isDone becomes true either way, and Get returns null for any path that did
 * not load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アセットをまとめて読み込むローダー。Addで積んでLoadで読み、isDoneを待ってGetで取り出す。
/// </summary>
public class AssetLoader : IDisposable
{
	private List<string> mPaths = new List<string>();
	private Dictionary<string, UnityEngine.Object> mAssets = new Dictionary<string, UnityEngine.Object>();

	public bool isDone { get; private set; }
	public Exception error { get; private set; }

	//! 読み込み要求を積む(nullは無視)
	public AssetLoader Add(string path)
	{
		if (path != null && !mPaths.Contains(path)) {
			mPaths.Add(path);
		}
		return this;
	}

	public AssetLoader Add(string[] paths)
	{
		foreach (var path in paths) {
			Add(path);
		}
		return this;
	}

	//! 積んだアセットをResourcesから読み込む
	public void Load()
	{
		foreach (var path in mPaths) {
			var asset = Resources.Load(path);
			if (asset == null) {
				error = new Exception("AssetLoader: " + path + " not found");
				break;
			}
			mAssets[path] = asset;
		}
		isDone = true;
	}

	public UnityEngine.Object Get(string path)
	{
		UnityEngine.Object asset;
		mAssets.TryGetValue(path, out asset);
		return asset;
	}

	public void Dispose()
	{
		mAssets.Clear();
		mPaths.Clear();
	}
}
