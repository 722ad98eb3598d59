// Stand-in for Unity's orthographic Camera and for Physics.Raycast against BoxColliders, enough to
// turn a point on the screen into the object under it on the 2D map.
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		/// <summary>The first enabled active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.SceneObjects().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		/// <summary>Screen pixels (origin bottom left) to the world; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = 2 * orthographicSize / Screen.height;
			Vector3 centre = transform.position;
			return new Vector3(centre.x + (position.x - Screen.width / 2f) * unit, centre.y + (position.y - Screen.height / 2f) * unit, centre.z + position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
		}
	}

	public static class Physics
	{
		/// <summary>The nearest active box collider along a ray that looks down the z axis.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (BoxCollider box in Engine.SceneObjects().SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled))
			{
				Vector3 scale = box.transform.lossyScale, centre = box.transform.position;
				Vector3 local = Transform.Rotate(ray.origin - centre, -box.transform.rotation.eulerAngles.z);
				float halfX = Mathf.Abs(box.size.x * scale.x) / 2, halfY = Mathf.Abs(box.size.y * scale.y) / 2, halfZ = Mathf.Abs(box.size.z * scale.z) / 2;
				if (Mathf.Abs(local.x) > halfX || Mathf.Abs(local.y) > halfY || centre.z + halfZ < ray.origin.z)
				{
					continue;
				}
				float distance = Mathf.Max(0, centre.z - halfZ - ray.origin.z);
				if (distance < nearest)
				{
					nearest = distance;
					hitInfo.collider = box;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
