/*
 * Base for scene objects that are given an id, a parent and optionally a layer. Setup stores the
 * id and calls SetParent, which sets the layer, then attaches either this object or a given child
 * under the parent at local zero position and unit scale.
 */
using UnityEngine;
using UniRx;

/// <summary>
/// 動く可能性のあるオブジェクト
/// Observableを提供する
/// </summary>
public class MovingObject : ObservableMonoBehaviour {
	
	//
	// member..
	//
	/// <summary>ローカルId</summary>
	protected int					mLocalId					= 0;
	
	//
	// expanded member..
	//
	/// <summary>ローカルId</summary>
	public int						LocalId						{ get { return mLocalId; } }

	//
	// method..
	//
	/// <summary>
	/// セットアップ
	/// </summary>
	public virtual void Setup(int localId, GameObject parent, GameObject child = null, string layerName = null, bool isChange = false) {

		// ローカルID更新
		mLocalId				= localId;

		// レイヤーとかを更新したり
		SetParent(parent, child, layerName);
	}

	/// <summary>
	/// 親を変える
	/// </summary>
	public void SetParent(GameObject parent,GameObject child = null,string layerName = null) {

		var go = gameObject;

		//
		// レイヤー付けて、ローカルで位置を固めて世界に放り出す
		//
		if(layerName != null) {
			SetLayer(layerName, child);
		}
		
		// When a child is given, both the layer and the reparenting apply to it instead of this
		// object.
		if (null != child) {
			go	= child;
		}
		
		// 位置を固める
		go.transform.parent			= parent.transform;
		go.transform.localPosition	= Vector3.zero;
		go.transform.localScale		= Vector3.one;
	}

	/// <summary>
	/// レイヤーを設定する
	/// </summary>
	public void SetLayer(string layerName, GameObject target = null) {

		GameObject      go		=  gameObject;
		if(null != target) {
			go	= target;
		}

		// LayerMask.NameToLayer returns -1 for a name that is not defined.
		int             layer	= LayerMask.NameToLayer(layerName);
		NGUITools.SetChildLayer(go.transform,layer);
	}

	/// <summary>
	/// ポジションをセットする
	/// </summary>
	public virtual void SetPosition(Vector3 position) {
		transform.position = position;
	}
}
