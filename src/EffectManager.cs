/*
 * Pools Effect objects that are added from outside. CreateObject returns null, so Add is the only
 * way in; it pushes each effect onto the base pool deactivated, and initializing or uninitializing
 * only toggles its active state.
 */
using UnityEngine;

public class EffectManager : InstancePoolBuffer<Effect>
{
	public	EffectManager( int max ):base( max, true ){
	}
	
	// == 体部生成関数 ==
	public override Effect CreateObject( int id ){
		return null;
	}
	
	public void	Add( Effect effect )
	{
		InitializeObject ( effect );
		mObjectsPool.Push( effect );
		effect.gameObject.SetActive( false );
	}
	
	public override void Dispose() {
		base.Dispose();

		mObjectsPool.Clear();
	}
	
	public override Effect InitializeObject( Effect effect ){
		effect.gameObject.SetActive( true );
		return effect;
	}
	
	public override void UninitializeObject( Effect effect )
	{
		effect.gameObject.SetActive( false );
	}
}
