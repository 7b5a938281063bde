// Stand-in for the Unity engine (not the engine itself): built-in components as plain state.
// Rendering, audio output, animation and physics are not simulated.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags;
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool orthographic;
		public float depth, orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public int cullingMask = -1;

		public static Camera main
		{
			get { return (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).enabled && ((Camera)c).tag == "MainCamera"); }
		}

		/// <summary>
		/// Unity casts this ray from the camera through the screen point; this stub starts it at
		/// the given position and always points it along world forward.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
		/// <summary>
		/// Gives the position back unchanged, where Unity projects it into screen pixels.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public sealed class GUILayer : Behaviour { }

	public sealed class AudioListener : Behaviour
	{
	}

	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Every clip reports 1 second here; in Unity this is the clip's real duration.
		/// </summary>
		public float length { get { return 1f; } }
	}

	/// <summary>Output is not simulated: Play only marks the source playing.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public int timeSamples;
		bool mPlaying;

		public bool isPlaying { get { return mPlaying; } }
		public void Play() { mPlaying = true; }
		public void Stop() { mPlaying = false; }
		public void Pause() { mPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float time;

		public int nameHash { get { return hash; } }
		public float normalizedTime { get { return time; } }
		public float length { get { return 1f; } }
	}

	/// <summary>
	/// Animation is not simulated: Play records the state that GetCurrentAnimatorStateInfo reports,
	/// whose normalized time runs on with the clock at the animator's speed (every state is 1 s).
	/// </summary>
	public sealed class Animator : Behaviour
	{
		public float speed = 1f;
		AnimatorStateInfo mState;
		float mStartTime;

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
		{
			var full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
			mState = new AnimatorStateInfo {
				hash = StringToHash(full), time = Math.Max(0f, normalizedTime) };
			mStartTime = Time.time;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			var state = mState;
			state.time += (Time.time - mStartTime) * speed;
			return state;
		}

		/// <summary>FNV-1a over the name's characters.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				var h = (int)2166136261;
				foreach (var ch in name) h = (h ^ ch) * 16777619;
				return h;
			}
		}
	}

	public sealed class Animation : Behaviour
	{
		public bool Play() { return true; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public sealed class BoxCollider : Collider { }

	public class Collider2D : Behaviour { }

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
		/// <summary>
		/// Copies nothing here, unlike Unity, which reads screen pixels into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
}
