/// <summary>
/// Groups enums for camera kinds with a Max count, camera depths 2 through 5, render targets and
/// system flags.
/// </summary>
public class Work {
	public enum CameraType
	{
		Main = 0,
		UI,
		Max,
		
	}
	
	public enum CameraTypeDepth
	{
		Main = 2,
		WebCamTexture,
		UI,
		Dialog,
	}

	public enum RenderTarget
	{
		Render3D = 0,
		Render2D = 8,
		Skybox = 9,
		Debug = 10,
	}


	public enum SystemFlag{
		None				= 0,	//何も無し
	}
}
