// Stand-in for the Unity engine: rays against axis-aligned boxes.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
	}
	// an axis-aligned box from its transform's position and scale
	public class BoxCollider : Collider { }

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics {
		// the nearest live box on a layer of the mask; a box that holds the ray's origin is not hit
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			if (ray.direction == Vector3.zero) return false;
			bool found = false;
			foreach (GameObject go in Engine.objects) {
				// Only BoxCollider components are tested, so other collider types are never hit
				// here, unlike Unity.
				BoxCollider box = go.GetComponent<BoxCollider>();
				if (box == null || !box.enabled || (layerMask & (1 << go.layer)) == 0) continue;
				float distance;
				Vector3 normal;
				if (HitBox(ray, go.transform.position, go.transform.lossyScale * 0.5f, out distance, out normal) && distance <= maxDistance && (!found || distance < hitInfo.distance)) {
					found = true;
					hitInfo.distance = distance;
					hitInfo.point = ray.origin + ray.direction * distance;
					hitInfo.normal = normal;
					hitInfo.collider = box;
				}
			}
			return found;
		}

		static bool HitBox(Ray ray, Vector3 centre, Vector3 half, out float entry, out Vector3 normal) {
			entry = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			normal = Vector3.zero;
			float[] o = { ray.origin.x - centre.x, ray.origin.y - centre.y, ray.origin.z - centre.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] h = { Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z) };
			for (int axis = 0; axis < 3; axis++) {
				if (d[axis] == 0) {
					if (o[axis] < -h[axis] || o[axis] > h[axis]) return false;
					continue;
				}
				float t1 = (-h[axis] - o[axis]) / d[axis], t2 = (h[axis] - o[axis]) / d[axis];
				float near = System.Math.Min(t1, t2), far = System.Math.Max(t1, t2);
				if (near > entry) {
					entry = near;
					float[] n = { 0, 0, 0 };
					n[axis] = d[axis] > 0 ? -1 : 1;
					normal = new Vector3(n[0], n[1], n[2]);
				}
				exit = System.Math.Min(exit, far);
			}
			return entry >= 0 && entry <= exit;
		}
	}
}
