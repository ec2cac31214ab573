// Stand-in for the game engine's object model (UnityEngine 4.x): Object with its fake null,
// Destroy and Instantiate, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string pName = string.Empty;
		internal bool pDestroyed;
		public virtual string name { get { return pName; } set { pName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool tANull = ReferenceEquals(a, null) || a.pDestroyed;
			bool tBNull = ReferenceEquals(b, null) || b.pDestroyed;
			if (tANull || tBNull) return tANull && tBNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object aObject) { return aObject != null; }
		/// <summary>
		/// Equals compares references only, so a destroyed object does not equal null through
		/// Equals here, unlike Unity, where Equals follows the same fake-null rule as ==.
		/// </summary>
		public override bool Equals(object aOther) { return ReferenceEquals(this, aOther); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static void Destroy(Object aObject) { Destroy(aObject, 0); }
		public static void Destroy(Object aObject, float aDelay)
		{
			if (aObject == null) return;
			Engine.ScheduleDestroy(aObject, aDelay);
		}
		public static void DestroyObject(Object aObject) { Destroy(aObject, 0); }
		public static void DestroyImmediate(Object aObject) { if (aObject != null) Engine.DestroyNow(aObject); }
		public static void DontDestroyOnLoad(Object aObject)
		{
			GameObject tGO = aObject as GameObject ?? (aObject as Component)?.gameObject;
			if (tGO != null) tGO.transform.root.gameObject.pKeep = true;
		}

		public static Object Instantiate(Object aOriginal) { return Engine.Clone(aOriginal); }
		public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
		{
			Object tCopy = Engine.Clone(aOriginal);
			GameObject tGO = tCopy as GameObject;
			if (tGO != null)
			{
				tGO.transform.position = aPosition;
				tGO.transform.rotation = aRotation;
			}
			return tCopy;
		}

		/// <summary>
		/// Only components are gathered, so asking for GameObject or another non-component type
		/// gives an empty array here, unlike Unity, which returns any loaded object of that type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type aType)
		{
			List<Component> tFound = new List<Component>();
			foreach (GameObject tGO in Engine.SceneObjects())
			{
				if (!tGO.activeInHierarchy) continue;
				foreach (Component tC in tGO.pComponents)
					if (aType.IsInstanceOfType(tC)) tFound.Add(tC);
			}
			Array tArray = Array.CreateInstance(aType, tFound.Count);
			for (int i = 0; i < tFound.Count; i++) tArray.SetValue(tFound[i], i);
			return (Object[])tArray;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> pComponents = new List<Component>();
		internal bool pActive = true;
		internal bool pKeep;
		internal bool pInScene;
		/// <summary>A blank placeholder for missing art: it makes the engine components it is asked for.</summary>
		internal bool pPlaceholder;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string aName) : this(aName, true) { }
		internal GameObject(string aName, bool aInScene)
		{
			name = aName;
			pInScene = aInScene;
			pComponents.Add(new Transform { pGameObject = this });
			if (aInScene) Engine.Register(this);
		}

		public Transform transform { get { return (Transform)pComponents[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return pActive; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.pParent)
					if (!t.pGameObject.pActive) return false;
				return !pDestroyed;
			}
		}

		public void SetActive(bool aValue)
		{
			if (pActive == aValue) return;
			bool tWas = activeInHierarchy;
			pActive = aValue;
			bool tIs = activeInHierarchy;
			if (tWas != tIs) Engine.ActiveChanged(this, tIs);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type aType)
		{
			Component tC = (Component)Activator.CreateInstance(aType, true);
			tC.pGameObject = this;
			pComponents.Add(tC);
			Engine.ComponentAdded(tC);
			return tC;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type aType)
		{
			foreach (Component tC in pComponents)
				if (aType.IsInstanceOfType(tC) && !tC.pDestroyed) return tC;
			// A placeholder makes the missing component on request here, while in Unity a
			// GetComponent call that finds nothing gives null.
			if (pPlaceholder) return Engine.PlaceholderComponent(this, aType);
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> tList = new List<T>();
			Collect(this, tList, true);
			return tList.ToArray();
		}
		static void Collect<T>(GameObject aGO, List<T> aList, bool aSelf) where T : Component
		{
			if (!aSelf && !aGO.pActive) return;
			foreach (Component tC in aGO.pComponents)
				if (tC is T && !tC.pDestroyed) aList.Add((T)tC);
			foreach (Transform tChild in aGO.transform.pChildren) Collect(tChild.pGameObject, aList, false);
		}

		public void SendMessage(string aMethod, object aValue)
		{
			foreach (Component tC in pComponents.ToArray())
				if (tC is MonoBehaviour) Engine.CallByName(tC, aMethod, aValue);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public static GameObject Find(string aName)
		{
			if (aName.Contains("/"))
			{
				string[] tParts = aName.Split(new[] { '/' }, 2);
				GameObject tRoot = Find(tParts[0]);
				Transform tFound = tRoot == null ? null : tRoot.transform.Find(tParts[1]);
				return tFound != null && tFound.gameObject.activeInHierarchy ? tFound.gameObject : null;
			}
			foreach (GameObject tGO in Engine.SceneObjects())
				if (tGO.name == aName && tGO.activeInHierarchy) return tGO;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string aTag)
		{
			List<GameObject> tList = new List<GameObject>();
			foreach (GameObject tGO in Engine.SceneObjects())
				if (tGO.tag == aTag && tGO.activeInHierarchy) tList.Add(tGO);
			return tList.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject pGameObject;
		public GameObject gameObject { get { return pGameObject; } }
		public override string name { get { return pGameObject.name; } set { pGameObject.name = value; } }
		public Transform transform { get { return pGameObject.transform; } }
		public string tag { get { return pGameObject.tag; } set { pGameObject.tag = value; } }
		public T GetComponent<T>() where T : Component { return pGameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return pGameObject.GetComponentsInChildren<T>(); }
		public Renderer renderer { get { return pGameObject.renderer; } }
		public Rigidbody rigidbody { get { return pGameObject.rigidbody; } }
		public Animation animation { get { return pGameObject.animation; } }
		public ParticleSystem particleSystem { get { return pGameObject.particleSystem; } }
		public Collider collider { get { return pGameObject.collider; } }
		public Camera camera { get { return pGameObject.camera; } }
		/// <summary>Copies this component's state onto a copy made by Instantiate.</summary>
		internal virtual void CopyTo(Component aCopy) { }
	}

	public class Behaviour : Component
	{
		internal bool pEnabled = true;
		internal bool pAwoken, pStarted, pEnableSent;
		public bool enabled
		{
			get { return pEnabled; }
			set
			{
				if (pEnabled == value) return;
				pEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float pSeconds;
		public WaitForSeconds(float aSeconds) { pSeconds = aSeconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator pRoutine;
		internal MonoBehaviour pOwner;
		internal bool pDone;
		internal object pWaitFor;
		internal float pResumeAt;
		internal int pFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<Coroutine> pCoroutines = new List<Coroutine>();
		internal List<KeyValuePair<float, string>> pInvokes = new List<KeyValuePair<float, string>>();

		public Coroutine StartCoroutine(IEnumerator aRoutine)
		{
			Coroutine tC = new Coroutine { pRoutine = aRoutine, pOwner = this };
			pCoroutines.Add(tC);
			Engine.StepCoroutine(tC);
			return tC;
		}

		public void Invoke(string aMethod, float aSeconds)
		{
			pInvokes.Add(new KeyValuePair<float, string>(Time.time + aSeconds, aMethod));
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string aMessage) : base(aMessage) { }
	}
}
