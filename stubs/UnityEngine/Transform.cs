// Stand-in for Unity's Transform and RectTransform: parent and children, local and world position,
// scale and z rotation (the map is 2D), and the anchors and offsets of UI rectangles, from which the
// screen rectangle of a UI element is worked out. Every GameObject of the stand-in has a RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a tree of transforms whose world position, scale and z angle are worked out by walking
	/// up the parents; unlike Unity, Find only matches a direct child's exact name and does not
	/// follow a "a/b" path.
	/// </summary>
	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The child of that name, active or not.</summary>
		public Transform Find(string name) { return children.Find(child => child.name == name); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position, worldScale = lossyScale;
			float worldAngle = rotation.eulerAngles.z;
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			else
			{
				Engine.roots.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			else if (!destroyed)
			{
				Engine.roots.Add(this);
			}
			if (worldPositionStays)
			{
				position = worldPosition;
				// Only the z angle is carried over when the parent changes, so any x or y Euler
				// angle is lost, unlike Unity, which keeps the whole world rotation.
				rotation = Quaternion.Euler(0, 0, worldAngle);
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
			}
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 parentScale = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(parentScale.x * localScale.x, parentScale.y * localScale.y, parentScale.z * localScale.z);
			}
		}

		public Quaternion rotation
		{
			// World rotation is the sum of the z angles up the chain, e.g. a parent at 30 and a
			// child at 15 give 45; x and y angles are dropped here, unlike Unity.
			get { return parentTransform == null ? localRotation : Quaternion.Euler(0, 0, parentTransform.rotation.eulerAngles.z + localRotation.eulerAngles.z); }
			set { localRotation = parentTransform == null ? value : Quaternion.Euler(0, 0, value.eulerAngles.z - parentTransform.rotation.eulerAngles.z); }
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scale = lossyScale;
			Vector3 rotated = Rotate(new Vector3(point.x * scale.x, point.y * scale.y, point.z * scale.z), rotation.eulerAngles.z);
			return position + rotated;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 scale = lossyScale;
			Vector3 local = Rotate(point - position, -rotation.eulerAngles.z);
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		internal static Vector3 Rotate(Vector3 point, float degrees)
		{
			float radians = degrees * Mathf.Deg2Rad;
			float cos = Mathf.Cos(radians), sin = Mathf.Sin(radians);
			return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
			set { SetOffsets(value, offsetMax); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(sizeDelta.x * (1 - pivot.x), sizeDelta.y * (1 - pivot.y)); }
			set { SetOffsets(offsetMin, value); }
		}

		private void SetOffsets(Vector2 min, Vector2 max)
		{
			sizeDelta = max - min;
			anchoredPosition = min + new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y);
		}

		/// <summary>The rectangle in its own space, around the pivot.</summary>
		public Rect rect
		{
			get
			{
				Rect screen = ScreenRect();
				return new Rect(-pivot.x * screen.width, -pivot.y * screen.height, screen.width, screen.height);
			}
		}

		/// <summary>The rectangle in screen pixels: a Canvas fills the screen, children sit in it by anchors and offsets.</summary>
		public Rect ScreenRect()
		{
			var parentRect = parentTransform as RectTransform;
			if (parentRect == null || GetComponent<Canvas>() != null)
			{
				return new Rect(0, 0, Screen.width, Screen.height);
			}
			Rect outer = parentRect.ScreenRect();
			float xMin = outer.x + outer.width * anchorMin.x + offsetMin.x, yMin = outer.y + outer.height * anchorMin.y + offsetMin.y;
			float xMax = outer.x + outer.width * anchorMax.x + offsetMax.x, yMax = outer.y + outer.height * anchorMax.y + offsetMax.y;
			return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
		}
	}
}
