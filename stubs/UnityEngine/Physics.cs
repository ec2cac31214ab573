// Stand-in for the game engine's physics (UnityEngine 4.x), plain: rigid bodies integrate in the
// fixed step under gravity, the ground is the plane y = 0, bodies do not collide with each other,
// and rays test the enabled sphere and box colliders of active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126,
	}

	public class PhysicMaterial : Object { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public RigidbodyConstraints constraints;
		internal Vector3 pForce;
		internal bool pGrounded;
		public void AddForce(Vector3 aForce) { pForce += aForce; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>Has no mesh here, so no ray ever hits it.</summary>
	public class MeshCollider : Collider { }

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Step(float aStep)
		{
			foreach (GameObject tGO in Engine.SceneObjects())
			{
				if (!tGO.activeInHierarchy) continue;
				Rigidbody tBody = null;
				foreach (Component tC in tGO.pComponents) if (tC is Rigidbody && !tC.pDestroyed) { tBody = (Rigidbody)tC; break; }
				if (tBody != null) Move(tBody, aStep);
			}
		}

		static void Move(Rigidbody aBody, float aStep)
		{
			RigidbodyConstraints tC = aBody.constraints;
			Transform tT = aBody.transform;
			aBody.velocity += aBody.pForce * (aStep / Math.Max(aBody.mass, 1e-4f));
			aBody.pForce = Vector3.zero;
			if ((tC & RigidbodyConstraints.FreezePositionY) == 0) aBody.velocity += gravity * aStep;
			Vector3 tDelta = aBody.velocity * aStep;
			if ((tC & RigidbodyConstraints.FreezePositionX) != 0) tDelta.x = 0;
			if ((tC & RigidbodyConstraints.FreezePositionY) != 0) tDelta.y = 0;
			if ((tC & RigidbodyConstraints.FreezePositionZ) != 0) tDelta.z = 0;
			Vector3 tBefore = tT.position;
			Vector3 tAfter = tBefore + tDelta;
			if ((tC & RigidbodyConstraints.FreezeRotation) != RigidbodyConstraints.FreezeRotation && aBody.angularVelocity.sqrMagnitude > 0)
				tT.rotation = Quaternion.Euler(aBody.angularVelocity * (aStep * Mathf.Rad2Deg)) * tT.rotation;
			if (tBefore.y >= 0 && tAfter.y < 0 && tDelta.y < 0)
			{
				// A falling body stops on the ground; one resting there stays without a new collision.
				tAfter.y = 0;
				Collision tHit = new Collision { relativeVelocity = aBody.velocity };
				bool tLanding = !aBody.pGrounded;
				aBody.velocity = Vector3.zero;
				aBody.angularVelocity = Vector3.zero;
				aBody.pGrounded = true;
				tT.position = tAfter;
				if (tLanding) aBody.gameObject.SendMessage("OnCollisionEnter", tHit);
				return;
			}
			if (tDelta.y > 0) aBody.pGrounded = false;
			tT.position = tAfter;
		}

		public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, out RaycastHit aHit, float aDistance, int aLayerMask)
		{
			aHit = new RaycastHit();
			Vector3 tDir = aDirection.normalized;
			float tBest = aDistance;
			bool tFound = false;
			foreach (GameObject tGO in Engine.SceneObjects())
			{
				if (!tGO.activeInHierarchy || ((1 << tGO.layer) & aLayerMask) == 0) continue;
				foreach (Component tC in tGO.pComponents)
				{
					Collider tCollider = tC as Collider;
					if (tCollider == null || !tCollider.enabled || tC.pDestroyed) continue;
					float tDistance = Intersect(tCollider, aOrigin, tDir);
					if (tDistance >= 0 && tDistance <= tBest)
					{
						tBest = tDistance;
						tFound = true;
						aHit.transform = tGO.transform;
						aHit.distance = tDistance;
					}
				}
			}
			return tFound;
		}

		static float Intersect(Collider aCollider, Vector3 aOrigin, Vector3 aDir)
		{
			Transform tT = aCollider.transform;
			SphereCollider tSphere = aCollider as SphereCollider;
			if (tSphere != null)
			{
				Vector3 tS = tT.lossyScale;
				float tRadius = tSphere.radius * Math.Max(Math.Abs(tS.x), Math.Max(Math.Abs(tS.y), Math.Abs(tS.z)));
				Vector3 tM = aOrigin - tT.TransformPoint(tSphere.center);
				float tB = Vector3.Dot(tM, aDir), tC = tM.sqrMagnitude - tRadius * tRadius;
				// A ray whose origin lies inside the sphere counts as a hit at distance 0 here,
				// unlike Unity, where a ray does not hit a collider it starts inside.
				if (tC <= 0) return 0;
				float tDisc = tB * tB - tC;
				if (tB > 0 || tDisc < 0) return -1;
				return -tB - (float)Math.Sqrt(tDisc);
			}
			BoxCollider tBox = aCollider as BoxCollider;
			if (tBox == null) return -1;
			// Slab test in the box's own space; distances stay in world units since only rotation and scale are undone.
			Vector3 tO = tT.InverseTransformPoint(aOrigin);
			Vector3 tEnd = tT.InverseTransformPoint(aOrigin + aDir);
			Vector3 tD = tEnd - tO;
			Vector3 tMin = tBox.center - tBox.size * 0.5f, tMax = tBox.center + tBox.size * 0.5f;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			float[] tOs = { tO.x, tO.y, tO.z }, tDs = { tD.x, tD.y, tD.z }, tMins = { tMin.x, tMin.y, tMin.z }, tMaxs = { tMax.x, tMax.y, tMax.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(tDs[i]) < 1e-8f)
				{
					if (tOs[i] < tMins[i] || tOs[i] > tMaxs[i]) return -1;
					continue;
				}
				float t1 = (tMins[i] - tOs[i]) / tDs[i], t2 = (tMaxs[i] - tOs[i]) / tDs[i];
				tNear = Math.Max(tNear, Math.Min(t1, t2));
				tFar = Math.Min(tFar, Math.Max(t1, t2));
			}
			if (tNear > tFar || tFar < 0) return -1;
			// As with spheres, an origin inside the box gives a hit at distance 0, while Unity
			// reports no hit for a collider the ray starts in.
			return Math.Max(tNear, 0);
		}
	}
}
