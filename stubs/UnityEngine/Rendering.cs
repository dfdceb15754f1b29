// Stand-in for Unity's camera, renderer, GL, audio and physics types: plain state that the scripts set and read back
// (GL draws into the active render texture).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public RenderTexture targetTexture;
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }

		// Renders nothing of the scene; the GL calls of its scripts' OnPostRender draw into its target texture.
		internal void Render(Action postRender)
		{
			RenderTexture was = RenderTexture.active;
			RenderTexture.active = targetTexture;
			postRender();
			RenderTexture.active = was;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public string sortingLayerName = "Default";
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public sealed class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public void Emit(int count) { }
	}

	public sealed class Material : Object
	{
		public Texture mainTexture;
		public void SetTexture(string propertyName, Texture texture) { if (propertyName == "_MainTex") mainTexture = texture; }
		public int passCount { get { return 1; } }
		public bool SetPass(int pass) { return true; }
	}

	// Draws into RenderTexture.active: a quad fills the rectangle its vertices span (coordinates 0..1, as after
	// LoadOrtho) with the current colour; texture and material are not drawn.
	public static class GL
	{
		public const int QUADS = 7;
		static Color sColor = UnityEngine.Color.white;
		static readonly List<Vector3> sVertices = new List<Vector3>();
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { sVertices.Clear(); }
		public static void Color(Color c) { sColor = c; }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { sVertices.Add(new Vector3(x, y, z)); }
		public static void End()
		{
			RenderTexture rt = RenderTexture.active;
			for (int q = 0; rt != null && q + 3 < sVertices.Count; q += 4)
			{
				List<Vector3> quad = sVertices.GetRange(q, 4);
				int x0 = Mathf.RoundToInt(quad.Min(v => v.x) * rt.width), x1 = Mathf.RoundToInt(quad.Max(v => v.x) * rt.width);
				int y0 = Mathf.RoundToInt(quad.Min(v => v.y) * rt.height), y1 = Mathf.RoundToInt(quad.Max(v => v.y) * rt.height);
				for (int y = Math.Max(y0, 0); y < Math.Min(y1, rt.height); y++)
					for (int x = Math.Max(x0, 0); x < Math.Min(x1, rt.width); x++) rt.mPixels[y * rt.width + x] = sColor;
			}
			sVertices.Clear();
		}
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
		{
			if (clearColor && RenderTexture.active != null) Array.Fill(RenderTexture.active.mPixels, backgroundColor);
		}
	}

	public sealed class AudioClip : Object
	{
		public float length = 1f;
	}

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioListener : Behaviour { }

	// Logs what it plays; a clip "plays" for its length.
	public sealed class AudioSource : Behaviour
	{
		float mStarted = float.NegativeInfinity;
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get { return clip != null && (loop ? mStarted > float.NegativeInfinity : Time.time < mStarted + clip.length); } }
		public void Play()
		{
			mStarted = Time.time;
			Console.WriteLine("[Audio] play " + (clip != null ? clip.name : "(no clip)") + " volume " + volume.ToString("0.##") + (mute ? " muted" : ""));
		}
		public void Stop() { mStarted = float.NegativeInfinity; }
	}

	public sealed class Rigidbody : Component
	{
		public bool useGravity = true, isKinematic;
		public Vector3 velocity;
		public void AddForce(Vector3 force) { velocity += force; }
	}

	public sealed class Collision { }

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public sealed class BoxCollider : Collider { }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	// No colliders in the stand-in: a ray hits nothing.
	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
