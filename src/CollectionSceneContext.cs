/*
 * Context handed to CollectionScene. It carries the list of collection save entries, taken either
 * from PlayerData or from the caller. PreLoad finishes at once, and Dispose has no cleanup to run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CollectionSceneContext : ManagedSceneContext, IDisposable
{
	//--------------------------------------
	// member variable
	//--------------------------------------
	protected List<CollectionSaveData> mCollectionData;
	//--------------------------------------
	// constract
	//--------------------------------------
	public CollectionSceneContext()
	{
		// Takes whatever list PlayerData holds when the context is built. Later reassignments of
		// PlayerData.CollectionSaveData are not seen by this context.
		this.mCollectionData = PlayerData.CollectionSaveData;
	}

	public CollectionSceneContext(List<CollectionSaveData> iCollectionData)
	{
		this.mCollectionData = iCollectionData;
	}
	//--------------------------------------
	// param
	public List<CollectionSaveData> collectionData { get { return this.mCollectionData; } }
	//--------------------------------------
	public void Dispose()
	{
		Dispose(true);
	}
	
	//--------------------------------------
	// Callback
	//--------------------------------------
	public override IEnumerator PreLoad()
	{
		yield break;
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposing) {
		}

	}

}
