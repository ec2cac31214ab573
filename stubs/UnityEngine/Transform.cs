// Stand-in for the game engine's Transform (UnityEngine 4.x): local and world pose, parenting that
// keeps the world pose, lookup by path, and the point and direction conversions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform pParent;
		internal List<Transform> pChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return pParent; }
			set
			{
				Vector3 tPos = position, tScale = lossyScale;
				Quaternion tRot = rotation;
				if (pParent != null) pParent.pChildren.Remove(this);
				pParent = value;
				if (value != null) value.pChildren.Add(this);
				position = tPos;
				rotation = tRot;
				Vector3 tParentScale = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(tScale.x, tParentScale.x), Div(tScale.y, tParentScale.y), Div(tScale.z, tParentScale.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { Transform t = this; while (t.pParent != null) t = t.pParent; return t; } }
		public int childCount { get { return pChildren.Count; } }
		public int GetChildCount() { return pChildren.Count; }
		public Transform GetChild(int aIndex)
		{
			// On a placeholder object a missing index creates children up to it; Unity throws for
			// an index out of range.
			if (aIndex >= pChildren.Count && gameObject.pPlaceholder)
			{
				while (pChildren.Count <= aIndex) Engine.PlaceholderChild(this, "Child" + pChildren.Count);
			}
			return pChildren[aIndex];
		}
		public IEnumerator GetEnumerator() { return pChildren.ToArray().GetEnumerator(); }

		public Vector3 lossyScale
		{
			get
			{
				Vector3 tS = localScale;
				for (Transform t = pParent; t != null; t = t.pParent) tS = Vector3.Scale(tS, t.localScale);
				return tS;
			}
		}

		public Vector3 position
		{
			get { return pParent == null ? localPosition : pParent.TransformPoint(localPosition); }
			set { localPosition = pParent == null ? value : pParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return pParent == null ? localRotation : pParent.rotation * localRotation; }
			set { localRotation = pParent == null ? value : Quaternion.Inverse(pParent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 aPoint)
		{
			Vector3 tLocal = localRotation * Vector3.Scale(localScale, aPoint) + localPosition;
			return pParent == null ? tLocal : pParent.TransformPoint(tLocal);
		}

		public Vector3 InverseTransformPoint(Vector3 aPoint)
		{
			Vector3 tP = pParent == null ? aPoint : pParent.InverseTransformPoint(aPoint);
			tP = Quaternion.Inverse(localRotation) * (tP - localPosition);
			return new Vector3(Div(tP.x, localScale.x), Div(tP.y, localScale.y), Div(tP.z, localScale.z));
		}

		public Vector3 TransformDirection(Vector3 aDirection) { return rotation * aDirection; }

		public void LookAt(Vector3 aTarget) { rotation = Quaternion.LookRotation(aTarget - position); }

		public void Rotate(Vector3 aEulerAngles) { localRotation = localRotation * Quaternion.Euler(aEulerAngles); }

		/// <summary>Looks a child up by a path such as "a/b/c".</summary>
		public Transform Find(string aPath)
		{
			Transform tCurrent = this;
			foreach (string tPart in aPath.Split('/'))
			{
				Transform tNext = null;
				foreach (Transform tChild in tCurrent.pChildren)
					if (tChild.name == tPart && !tChild.pDestroyed) { tNext = tChild; break; }
				// A missing part of the path on a placeholder is created instead of failing; Unity
				// returns null.
				if (tNext == null && tCurrent.gameObject.pPlaceholder) tNext = Engine.PlaceholderChild(tCurrent, tPart);
				if (tNext == null) return null;
				tCurrent = tNext;
			}
			return tCurrent;
		}
		public Transform FindChild(string aPath) { return Find(aPath); }
	}
}
