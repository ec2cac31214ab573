// Stand-in for the game engine's assets and rendering state (UnityEngine 4.x): Resources with text
// files and blank placeholders for missing art, materials, shaders, meshes, renderers, camera,
// lights, fog, quality settings, particle systems and animation. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		static Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		internal static void Reset() { sLoaded.Clear(); }
		internal static void Add(string aPath, GameObject aPrefab) { sLoaded[typeof(GameObject).Name + ":" + aPath] = aPrefab; }

		/// <summary>
		/// Untyped Load looks for a Material here, so a missing path gives a blank Material;
		/// Unity's untyped Load searches every type and gives null.
		/// </summary>
		public static Object Load(string aPath) { return Load(aPath, typeof(Material)); }
		public static T Load<T>(string aPath) where T : Object { return (T)Load(aPath, typeof(T)); }

		/// <summary>A file under the build's Resources folder is a TextAsset; anything else is a blank placeholder.</summary>
		public static Object Load(string aPath, Type aType)
		{
			string tKey = aType.Name + ":" + aPath;
			Object tFound;
			if (sLoaded.TryGetValue(tKey, out tFound)) return tFound;
			string tFolder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(aPath) ?? "");
			string tFile = Directory.Exists(tFolder) ? Array.Find(Directory.GetFiles(tFolder), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(aPath)) : null;
			// Any matching file becomes a TextAsset whatever type was asked for, and a missing
			// GameObject, AudioClip or other non-text asset gives a placeholder where Unity gives
			// null.
			if (tFile != null) tFound = new TextAsset { name = Path.GetFileName(aPath), text = File.ReadAllText(tFile) };
			else if (aType == typeof(TextAsset)) tFound = null;
			else if (aType == typeof(GameObject)) tFound = new GameObject(Path.GetFileName(aPath), false) { pPlaceholder = true };
			else if (aType == typeof(AudioClip)) tFound = new AudioClip { name = Path.GetFileName(aPath) };
			else tFound = new Material(Path.GetFileName(aPath));
			sLoaded[tKey] = tFound;
			return tFound;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader here; Unity gives null for a shader it can't find.
		/// </summary>
		public static Shader Find(string aName) { return new Shader { name = aName }; }
	}

	public class Material : Object
	{
		public Shader shader;
		Dictionary<string, float> pFloats = new Dictionary<string, float>();
		internal Dictionary<string, Color> pColors = new Dictionary<string, Color>();
		internal Dictionary<string, Vector2> pOffsets = new Dictionary<string, Vector2>();

		public Material(string aName) { name = aName; }
		public Material(Material aSource)
		{
			name = aSource.name;
			shader = aSource.shader;
			pFloats = new Dictionary<string, float>(aSource.pFloats);
			pColors = new Dictionary<string, Color>(aSource.pColors);
			pOffsets = new Dictionary<string, Vector2>(aSource.pOffsets);
		}
		public void SetFloat(string aName, float aValue) { pFloats[aName] = aValue; }
		public float GetFloat(string aName) { float tV; return pFloats.TryGetValue(aName, out tV) ? tV : 0; }
		public void SetColor(string aName, Color aValue) { pColors[aName] = aValue; }
		public void SetTextureOffset(string aName, Vector2 aValue) { pOffsets[aName] = aValue; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals;
		public Vector4[] tangents;
		public int[] triangles;
		public Color[] colors;
		public Vector2[] uv;
		public void Clear() { vertices = new Vector3[0]; normals = null; tangents = null; triangles = null; colors = null; uv = null; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool pOwnMaterial;
		/// <summary>The renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (!pOwnMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				pOwnMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; pOwnMaterial = true; }
		}
		internal override void CopyTo(Component aCopy) { ((Renderer)aCopy).pOwnMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		/// <summary>Perspective projection over the screen, origin bottom left; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 aPosition)
		{
			Vector3 tLocal = Quaternion.Inverse(transform.rotation) * (aPosition - transform.position);
			float tHalf = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float tAspect = (float)Screen.width / Screen.height;
			float tX = tLocal.x / (tLocal.z * tHalf * tAspect);
			float tY = tLocal.y / (tLocal.z * tHalf);
			return new Vector3((tX + 1) * 0.5f * Screen.width, (tY + 1) * 0.5f * Screen.height, tLocal.z);
		}
	}

	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Light : Behaviour
	{
		public LightShadows shadows = LightShadows.Soft;
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogDensity;
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
		static int sLevel;
		public static void SetQualityLevel(int aLevel) { sLevel = aLevel; }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public float emissionRate = 10;
		public bool enableEmission = true;
		internal bool pPlaying;
		public void Play() { pPlaying = true; }
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationState
	{
		public string name;
		public float length = 1;
		public float speed = 1;
		public float time;
		public WrapMode wrapMode;
		internal bool pPlaying;
	}

	/// <summary>Clips by name; a placeholder's art answers any clip name with a clip 1 s long.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		Dictionary<string, AnimationState> pStates = new Dictionary<string, AnimationState>();
		public WrapMode wrapMode;

		public AnimationState this[string aName]
		{
			get
			{
				AnimationState tState;
				// An unknown name makes a new 1 s state here; Unity gives null for a clip the
				// component does not hold.
				if (!pStates.TryGetValue(aName, out tState))
				{
					tState = new AnimationState { name = aName, wrapMode = wrapMode };
					pStates[aName] = tState;
				}
				return tState;
			}
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(pStates.Values).GetEnumerator(); }

		public bool Play(string aName)
		{
			AnimationState tState = this[aName];
			foreach (AnimationState tOther in pStates.Values) if (tOther != tState) tOther.pPlaying = false;
			if (!IsPlaying(aName)) tState.time = tState.speed < 0 ? tState.length : 0;
			tState.pPlaying = true;
			return true;
		}
		/// <summary>
		/// Switches at once as Play does; Unity blends over aFadeLength.
		/// </summary>
		public void CrossFade(string aName, float aFadeLength) { Play(aName); }
		public void Stop() { foreach (AnimationState tState in pStates.Values) { tState.pPlaying = false; tState.time = 0; } }

		public bool IsPlaying(string aName)
		{
			AnimationState tState;
			if (!pStates.TryGetValue(aName, out tState) || !tState.pPlaying) return false;
			WrapMode tMode = tState.wrapMode == WrapMode.Default ? wrapMode : tState.wrapMode;
			return tMode == WrapMode.Loop || tMode == WrapMode.PingPong || tMode == WrapMode.ClampForever || (tState.time >= 0 && tState.time <= tState.length);
		}

		internal void Advance(float aDeltaTime)
		{
			foreach (AnimationState tState in pStates.Values)
			{
				if (!tState.pPlaying) continue;
				tState.time += aDeltaTime * tState.speed;
				if (!IsPlaying(tState.name)) tState.pPlaying = false;
			}
		}

		internal override void CopyTo(Component aCopy)
		{
			Animation tCopy = (Animation)aCopy;
			tCopy.pStates = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> tPair in pStates)
				tCopy.pStates[tPair.Key] = new AnimationState { name = tPair.Value.name, length = tPair.Value.length, speed = tPair.Value.speed, time = tPair.Value.time, wrapMode = tPair.Value.wrapMode, pPlaying = tPair.Value.pPlaying };
		}
	}
}
