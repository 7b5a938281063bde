/*
 * Pools Ball objects that are created elsewhere. CreateObject returns null, so balls enter only
 * through Add, which initializes each one, pushes it onto the base pool and hides it until it is
 * taken.
 */
using UnityEngine;

public class BallManager : InstancePoolBuffer<Ball>
{
	public	BallManager( int max ):base( max, true ){
	}
	
	// == 体部生成関数 ==
	public override Ball CreateObject( int id ){
		return null;
	}

	public void	Add( Ball ball )
	{
		InitializeObject ( ball );
		mObjectsPool.Push( ball );
		// InitializeObject activates the ball, so Add deactivates it again after pushing.
		ball.gameObject.SetActive( false );
	}
	
	public override void Dispose() {
		base.Dispose();

		mObjectsPool.Clear();
	}
	
	public override Ball InitializeObject( Ball ball ){
		ball.gameObject.SetActive( true );
		ball.Initialize();
		ball.SetStatus(Ball.CharaState.WAIT);
		ball.gameObject.transform.localPosition = new Vector3 (25200, 0,0 );
		return ball;	
	}
	
	public override void UninitializeObject( Ball ball )
	{
		ball.gameObject.SetActive( false );
	}
}
