// Stand-in for the game engine's player loop (UnityEngine 4.x), with the hook the host example
// uses: registering a builder per scene, loading a scene, setting input and stepping one frame.
// Lifecycle methods are called by reflection whatever their access, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> sObjects = new List<GameObject>();
		static List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
		static string sPendingLevel;
		static bool sBuilding;
		static float sFixedAccumulator;
		internal static bool sInFixedStep;

		/// <summary>Set by Application.Quit: the host ends its run.</summary>
		public static bool quitRequested;
		/// <summary>Every exception a script threw; the engine prints it and goes on, as the player does.</summary>
		public static List<string> exceptions = new List<string>();
		public static int frameCount;

		#region Host hook
		/// <summary>Clears the whole engine state, as a new start of the player would.</summary>
		public static void Reset()
		{
			foreach (GameObject tGO in sObjects) { tGO.pDestroyed = true; foreach (Component tC in tGO.pComponents) tC.pDestroyed = true; }
			sObjects.Clear();
			sDestroys.Clear();
			sScenes.Clear();
			sPendingLevel = null;
			sBuilding = false;
			sFixedAccumulator = 0;
			quitRequested = false;
			exceptions.Clear();
			frameCount = 0;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			LayerMask.Reset();
			Resources.Reset();
			PlayerPrefs.Load();
			RenderSettings.fogDensity = 0;
			QualitySettings.antiAliasing = 0;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			AudioListener.volume = 1;
			Random.Reset(1);
		}

		public static void RegisterScene(string aName, Action aBuilder) { sScenes[aName] = aBuilder; }

		/// <summary>Builds a scene now; its objects get Awake and OnEnable once the whole scene is built.</summary>
		public static void LoadScene(string aName)
		{
			Action tBuilder;
			if (!sScenes.TryGetValue(aName, out tBuilder))
			{
				Debug.LogError("Level '" + aName + "' couldn't be loaded");
				return;
			}
			int tFirst = sObjects.Count;
			sBuilding = true;
			try { tBuilder(); }
			finally { sBuilding = false; }
			List<GameObject> tBuilt = sObjects.GetRange(tFirst, sObjects.Count - tFirst);
			foreach (GameObject tGO in tBuilt)
				if (!tGO.pDestroyed && tGO.activeInHierarchy) Wake(tGO, false);
		}

		/// <summary>Takes an object the host built out of the scene: it becomes a prefab asset.</summary>
		public static void MakeAsset(GameObject aGO)
		{
			aGO.pInScene = false;
			sObjects.Remove(aGO);
			foreach (Transform tChild in aGO.transform.pChildren) MakeAsset(tChild.gameObject);
		}

		/// <summary>Every object in the scene, active or not, in the order made.</summary>
		public static List<GameObject> Objects() { return SceneObjects(); }

		/// <summary>Whether the object is a blank placeholder for missing art.</summary>
		public static bool IsPlaceholder(GameObject aGO) { return aGO.pPlaceholder; }

		/// <summary>Puts a prefab the host built into Resources at aPath, in place of a blank placeholder.</summary>
		public static void AddPrefab(string aPath, GameObject aPrefab)
		{
			MakeAsset(aPrefab);
			Resources.Add(aPath, aPrefab);
		}

		public static void SetKey(KeyCode aKey, bool aDown) { Input.Set(aKey, aDown); }
		public static void SetMouseButton(int aButton, bool aDown) { Input.SetMouse(aButton, aDown); }
		public static void SetScreen(int aWidth, int aHeight) { Screen.width = aWidth; Screen.height = aHeight; }

		/// <summary>Runs one frame of the given length in unscaled seconds.</summary>
		public static void Step(float aSeconds)
		{
			frameCount++;
			Time.Advance(aSeconds);
			Input.BeginFrame();

			bool tStarted = true;
			while (tStarted)
			{
				tStarted = false;
				foreach (Behaviour tB in Behaviours())
				{
					if (tB.pStarted || !tB.pAwoken || !tB.pEnabled) continue;
					tB.pStarted = true;
					tStarted = true;
					Call(tB, "Start");
				}
			}

			// Every second of the frame is caught up in fixed steps here; Unity caps the time a
			// frame feeds in through Time.maximumDeltaTime.
			sFixedAccumulator += Time.deltaTime;
			while (sFixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				sFixedAccumulator -= Time.fixedDeltaTime;
				sInFixedStep = true;
				try
				{
					foreach (Behaviour tB in Behaviours()) if (tB.pEnabled && tB.pStarted) Call(tB, "FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
				finally { sInFixedStep = false; }
			}

			foreach (Behaviour tB in Behaviours()) if (tB.pEnabled && tB.pStarted) Call(tB, "Update");

			foreach (Behaviour tB in Behaviours())
			{
				MonoBehaviour tM = tB as MonoBehaviour;
				if (tM == null) continue;
				foreach (Coroutine tC in tM.pCoroutines.ToArray())
				{
					if (!tM.gameObject.activeInHierarchy || tM.pDestroyed) break;
					if (tC.pDone || !Ready(tC)) continue;
					StepCoroutine(tC);
				}
				tM.pCoroutines.RemoveAll(c => c.pDone);
				for (int i = 0; i < tM.pInvokes.Count; i++)
				{
					if (tM.pInvokes[i].Key > Time.time) continue;
					string tMethod = tM.pInvokes[i].Value;
					tM.pInvokes.RemoveAt(i--);
					if (!tM.pDestroyed && tM.gameObject.activeInHierarchy) Call(tM, tMethod);
				}
			}

			foreach (GameObject tGO in SceneObjects())
			{
				if (!tGO.activeInHierarchy) continue;
				foreach (Component tC in tGO.pComponents.ToArray())
				{
					Animation tA = tC as Animation;
					if (tA != null) tA.Advance(Time.deltaTime);
				}
			}

			foreach (Behaviour tB in Behaviours()) if (tB.pEnabled && tB.pStarted) Call(tB, "LateUpdate");

			EndOfFrame();
		}
		#endregion

		#region Scene
		internal static void Register(GameObject aGO) { sObjects.Add(aGO); }

		internal static List<GameObject> SceneObjects()
		{
			sObjects.RemoveAll(o => o.pDestroyed);
			return new List<GameObject>(sObjects);
		}

		static List<Behaviour> Behaviours()
		{
			List<Behaviour> tList = new List<Behaviour>();
			foreach (GameObject tGO in SceneObjects())
			{
				if (!tGO.activeInHierarchy) continue;
				foreach (Component tC in tGO.pComponents)
					if (tC is Behaviour && !tC.pDestroyed) tList.Add((Behaviour)tC);
			}
			return tList;
		}

		static void EndOfFrame()
		{
			List<KeyValuePair<Object, float>> tDue = sDestroys.FindAll(d => d.Value <= Time.time);
			sDestroys.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> tD in tDue) if (!tD.Key.pDestroyed) DestroyNow(tD.Key);

			if (sPendingLevel != null)
			{
				string tLevel = sPendingLevel;
				sPendingLevel = null;
				foreach (GameObject tGO in SceneObjects())
					if (tGO.transform.pParent == null && !tGO.pKeep && !tGO.pDestroyed) DestroyNow(tGO);
				LoadScene(tLevel);
			}
		}

		internal static void LoadLevel(string aName) { sPendingLevel = aName; }
		#endregion

		#region Lifecycle
		static void Wake(GameObject aGO, bool aChildren)
		{
			foreach (Component tC in aGO.pComponents.ToArray())
			{
				Behaviour tB = tC as Behaviour;
				if (tB == null || tB.pDestroyed || !aGO.activeInHierarchy) continue;
				if (!tB.pAwoken)
				{
					tB.pAwoken = true;
					Call(tB, "Awake");
				}
				if (tB.pEnabled && !tB.pEnableSent && aGO.activeInHierarchy)
				{
					tB.pEnableSent = true;
					Call(tB, "OnEnable");
				}
			}
			if (aChildren)
				foreach (Transform tChild in aGO.transform.pChildren.ToArray())
					if (tChild.gameObject.activeInHierarchy) Wake(tChild.gameObject, true);
		}

		static void Sleep(GameObject aGO)
		{
			foreach (Component tC in aGO.pComponents.ToArray())
			{
				MonoBehaviour tM = tC as MonoBehaviour;
				if (tM != null) tM.pCoroutines.Clear();
				Behaviour tB = tC as Behaviour;
				if (tB != null && tB.pEnableSent)
				{
					tB.pEnableSent = false;
					Call(tB, "OnDisable");
				}
			}
			foreach (Transform tChild in aGO.transform.pChildren.ToArray())
				if (tChild.gameObject.pActive) Sleep(tChild.gameObject);
		}

		internal static void ComponentAdded(Component aC)
		{
			GameObject tGO = aC.gameObject;
			if (!tGO.pInScene || sBuilding || !(aC is Behaviour) || !tGO.activeInHierarchy) return;
			Behaviour tB = (Behaviour)aC;
			tB.pAwoken = true;
			Call(tB, "Awake");
			if (tB.pEnabled && !tB.pDestroyed && tGO.activeInHierarchy)
			{
				tB.pEnableSent = true;
				Call(tB, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject aGO, bool aActive)
		{
			if (!aGO.pInScene || sBuilding) return;
			if (aActive) Wake(aGO, true);
			else Sleep(aGO);
		}

		internal static void EnabledChanged(Behaviour aB)
		{
			GameObject tGO = aB.gameObject;
			if (!tGO.pInScene || sBuilding || !tGO.activeInHierarchy) return;
			if (aB.pEnabled) Wake(tGO, false);
			else if (aB.pEnableSent)
			{
				aB.pEnableSent = false;
				Call(aB, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object aObject, float aDelay)
		{
			sDestroys.Add(new KeyValuePair<Object, float>(aObject, Time.time + aDelay));
		}

		internal static void DestroyNow(Object aObject)
		{
			GameObject tGO = aObject as GameObject;
			Component tComponent = aObject as Component;
			if (tComponent is Transform) tGO = tComponent.gameObject;
			if (tGO != null)
			{
				if (tGO.pDestroyed) return;
				if (tGO.activeInHierarchy && tGO.pInScene) Sleep(tGO);
				DestroyTree(tGO);
				if (tGO.transform.pParent != null) tGO.transform.pParent.pChildren.Remove(tGO.transform);
				return;
			}
			if (tComponent != null)
			{
				Behaviour tB = tComponent as Behaviour;
				if (tB != null && tB.pEnableSent)
				{
					tB.pEnableSent = false;
					Call(tB, "OnDisable");
				}
				if (tB != null && tB.pAwoken) Call(tB, "OnDestroy");
				tComponent.pDestroyed = true;
				tComponent.gameObject.pComponents.Remove(tComponent);
				return;
			}
			aObject.pDestroyed = true;
		}

		static void DestroyTree(GameObject aGO)
		{
			foreach (Transform tChild in aGO.transform.pChildren.ToArray()) DestroyTree(tChild.gameObject);
			foreach (Component tC in aGO.pComponents.ToArray())
			{
				Behaviour tB = tC as Behaviour;
				if (tB != null && tB.pAwoken) Call(tB, "OnDestroy");
				tC.pDestroyed = true;
			}
			aGO.pDestroyed = true;
		}

		internal static void Call(Component aTarget, string aMethod) { CallByName(aTarget, aMethod, null, false); }

		internal static void CallByName(Component aTarget, string aMethod, object aValue) { CallByName(aTarget, aMethod, aValue, true); }

		static void CallByName(Component aTarget, string aMethod, object aValue, bool aHasValue)
		{
			MethodInfo tMethod = FindMethod(aTarget.GetType(), aMethod, aValue);
			if (tMethod == null) return;
			object[] tArgs = tMethod.GetParameters().Length == 1 ? new object[] { aValue } : null;
			try
			{
				object tResult = tMethod.Invoke(aTarget, tArgs);
				IEnumerator tRoutine = tResult as IEnumerator;
				if (tRoutine != null && aTarget is MonoBehaviour) ((MonoBehaviour)aTarget).StartCoroutine(tRoutine);
			}
			catch (TargetInvocationException tE)
			{
				Report(tE.InnerException);
			}
		}

		static MethodInfo FindMethod(Type aType, string aMethod, object aValue)
		{
			string tKey = aType.FullName + "." + aMethod + "/" + (aValue == null ? "" : aValue.GetType().FullName);
			MethodInfo tFound;
			if (sMethods.TryGetValue(tKey, out tFound)) return tFound;
			for (Type t = aType; t != null && tFound == null; t = t.BaseType)
			{
				foreach (MethodInfo tM in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (tM.Name != aMethod) continue;
					ParameterInfo[] tP = tM.GetParameters();
					if (tP.Length == 1 && aValue != null && tP[0].ParameterType.IsInstanceOfType(aValue)) { tFound = tM; break; }
					if (tP.Length == 0 && tFound == null) tFound = tM;
				}
			}
			sMethods[tKey] = tFound;
			return tFound;
		}

		static void Report(Exception aE)
		{
			string tLine = aE.GetType().Name + ": " + aE.Message + " " + aE.StackTrace;
			exceptions.Add(tLine);
			Console.WriteLine(tLine.Replace("\r", "").Replace("\n", " | "));
		}

		static bool Ready(Coroutine aC)
		{
			if (aC.pWaitFor is WaitForSeconds) return Time.time >= aC.pResumeAt;
			if (aC.pWaitFor is Coroutine) return ((Coroutine)aC.pWaitFor).pDone;
			// Every other yielded value resumes in the next frame's coroutine pass; Unity resumes
			// WaitForEndOfFrame at the end of the same frame and WaitForFixedUpdate after the next
			// fixed step.
			return frameCount > aC.pFrame;
		}

		internal static void StepCoroutine(Coroutine aC)
		{
			bool tMore;
			try { tMore = aC.pRoutine.MoveNext(); }
			catch (Exception tE) { Report(tE); tMore = false; }
			if (!tMore)
			{
				aC.pDone = true;
				return;
			}
			aC.pWaitFor = aC.pRoutine.Current;
			aC.pFrame = frameCount;
			WaitForSeconds tWait = aC.pWaitFor as WaitForSeconds;
			if (tWait != null) aC.pResumeAt = Time.time + tWait.pSeconds;
		}
		#endregion

		#region Copies and placeholders
		internal static Object Clone(Object aOriginal)
		{
			Material tMaterial = aOriginal as Material;
			if (tMaterial != null) return new Material(tMaterial);
			GameObject tGO = aOriginal as GameObject;
			// Any other object, a component included, comes back as the same instance; Unity's
			// Instantiate makes a copy, and for a component clones its whole GameObject.
			if (tGO == null) return aOriginal;
			Dictionary<object, object> tMap = new Dictionary<object, object>();
			List<GameObject> tCopies = new List<GameObject>();
			GameObject tCopy = CopyTree(tGO, null, tMap, tCopies);
			tCopy.name = tGO.name + "(Clone)";
			foreach (KeyValuePair<object, object> tPair in tMap)
			{
				Component tFrom = tPair.Key as Component;
				if (tFrom == null || tFrom is Transform) continue;
				CopyFields(tFrom, (Component)tPair.Value, tMap);
				tFrom.CopyTo((Component)tPair.Value);
			}
			foreach (GameObject tC in tCopies) if (tC.activeInHierarchy) Wake(tC, false);
			return tCopy;
		}

		static GameObject CopyTree(GameObject aFrom, Transform aParent, Dictionary<object, object> aMap, List<GameObject> aCopies)
		{
			GameObject tTo = new GameObject(aFrom.name, true);
			tTo.layer = aFrom.layer;
			tTo.tag = aFrom.tag;
			tTo.pActive = aFrom.pActive;
			tTo.pPlaceholder = aFrom.pPlaceholder;
			aMap[aFrom] = tTo;
			aMap[aFrom.transform] = tTo.transform;
			tTo.transform.pParent = aParent;
			if (aParent != null) aParent.pChildren.Add(tTo.transform);
			tTo.transform.localPosition = aFrom.transform.localPosition;
			tTo.transform.localRotation = aFrom.transform.localRotation;
			tTo.transform.localScale = aFrom.transform.localScale;
			foreach (Component tC in aFrom.pComponents)
			{
				if (tC is Transform || tC.pDestroyed) continue;
				Component tNew = (Component)Activator.CreateInstance(tC.GetType(), true);
				tNew.pGameObject = tTo;
				tTo.pComponents.Add(tNew);
				aMap[tC] = tNew;
			}
			aCopies.Add(tTo);
			foreach (Transform tChild in aFrom.transform.pChildren) CopyTree(tChild.gameObject, tTo.transform, aMap, aCopies);
			return tTo;
		}

		static void CopyFields(Component aFrom, Component aTo, Dictionary<object, object> aMap)
		{
			// Every field is copied here, private and non-serialized ones too. A reference to
			// anything outside the copied tree, lists and plain class instances included, is
			// shared with the original. Unity's Instantiate copies only serialized fields and
			// leaves the rest at their initial values; serializable lists and classes get copies
			// of their own.
			for (Type t = aFrom.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo tF in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object tValue = tF.GetValue(aFrom);
					object tMapped;
					if (tValue != null && aMap.TryGetValue(tValue, out tMapped)) tValue = tMapped;
					tF.SetValue(aTo, tValue);
				}
			}
			Behaviour tB = aFrom as Behaviour;
			if (tB != null) ((Behaviour)aTo).pEnabled = tB.pEnabled;
		}

		/// <summary>The engine component that a blank placeholder's missing art would have carried.</summary>
		internal static Component PlaceholderComponent(GameObject aGO, Type aType)
		{
			Type tMake = null;
			if (aType == typeof(Renderer) || aType == typeof(MeshRenderer)) tMake = typeof(MeshRenderer);
			else if (aType == typeof(Animation) || aType == typeof(ParticleSystem) || aType == typeof(Rigidbody) || aType == typeof(Collider)) tMake = aType;
			if (tMake == null) return null;
			Component tC = aGO.AddComponent(tMake);
			if (tC is Renderer) ((Renderer)tC).sharedMaterial = new Material("Blank");
			return tC;
		}

		internal static Transform PlaceholderChild(Transform aParent, string aName)
		{
			GameObject tGO = new GameObject(aName, aParent.gameObject.pInScene);
			tGO.pPlaceholder = true;
			tGO.transform.pParent = aParent;
			aParent.pChildren.Add(tGO.transform);
			return tGO.transform;
		}
		#endregion
	}
}
