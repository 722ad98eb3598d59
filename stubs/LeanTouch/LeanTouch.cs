// Stand-in for the Lean Touch plug-in: LeanTouch turns the stand-in Input's touches into fingers and
// raises their events (down, up, tap with a tap count, swipe, gesture); LeanCameraZoomSmooth keeps a
// Zoom that a two-finger pinch changes and that the camera's orthographic size follows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Touch
{
	public class LeanFinger
	{
		public int Index;
		public bool Set;
		public float Age;
		public int TapCount;
		public bool StartedOverGui;
		public Vector2 StartScreenPosition;
		public Vector2 ScreenPosition;
		public Vector2 LastScreenPosition;

		/// <summary>Whether the finger is over a raycast target of the UI now.</summary>
		public bool IsOverGui
		{
			get
			{
				if (EventSystem.current == null)
				{
					return false;
				}
				var results = new List<RaycastResult>();
				EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = ScreenPosition }, results);
				return results.Count > 0;
			}
		}

		public Vector3 GetWorldPosition(float distance, Camera camera = null)
		{
			return (camera ?? Camera.main).ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
		}
	}

	public class LeanTouch : MonoBehaviour
	{
		public static event Action<LeanFinger> OnFingerDown;
		public static event Action<LeanFinger> OnFingerUp;
		public static event Action<LeanFinger> OnFingerTap;
		public static event Action<LeanFinger> OnFingerSwipe;
		public static event Action<List<LeanFinger>> OnGesture;

		public static readonly List<LeanFinger> Fingers = new List<LeanFinger>();

		/// <summary>A release within this many seconds of the press is a tap (or a swipe when it moved).</summary>
		public float TapThreshold = 0.2f;
		/// <summary>Pixels a finger must move to make a swipe rather than a tap.</summary>
		public float SwipeThreshold = 50;

		private float lastTapTime = -1;
		private int lastTapCount;

		void OnDisable() { Fingers.Clear(); }

		void Update()
		{
			foreach (LeanFinger finger in Fingers.Where(f => !Enumerable.Range(0, Input.touchCount).Any(i => Input.GetTouch(i).fingerId == f.Index)).ToList())
			{
				Fingers.Remove(finger);
				finger.Set = false;
				OnFingerUp?.Invoke(finger);
				if (finger.Age > TapThreshold)
				{
					continue;
				}
				if ((finger.ScreenPosition - finger.StartScreenPosition).magnitude >= SwipeThreshold)
				{
					OnFingerSwipe?.Invoke(finger);
					continue;
				}
				bool following = lastTapTime >= 0 && Time.time - finger.Age - lastTapTime <= TapThreshold;
				finger.TapCount = following ? lastTapCount + 1 : 1;
				lastTapCount = finger.TapCount;
				lastTapTime = Time.time;
				OnFingerTap?.Invoke(finger);
			}
			for (int i = 0; i < Input.touchCount; i++)
			{
				UnityEngine.Touch touch = Input.GetTouch(i);
				LeanFinger finger = Fingers.FirstOrDefault(f => f.Index == touch.fingerId);
				if (finger != null)
				{
					finger.LastScreenPosition = finger.ScreenPosition;
					finger.ScreenPosition = touch.position;
					finger.Age += Time.deltaTime;
					continue;
				}
				finger = new LeanFinger { Index = touch.fingerId, Set = true, StartScreenPosition = touch.position, ScreenPosition = touch.position, LastScreenPosition = touch.position };
				finger.StartedOverGui = finger.IsOverGui;
				Fingers.Add(finger);
				OnFingerDown?.Invoke(finger);
			}
			if (Fingers.Count > 0)
			{
				OnGesture?.Invoke(Fingers.ToList());
			}
		}
	}

	public class LeanCameraZoomSmooth : MonoBehaviour
	{
		public float Zoom = 5;

		/// <summary>Two fingers moving apart zoom in (a smaller Zoom); the camera follows Zoom.</summary>
		void LateUpdate()
		{
			if (LeanTouch.Fingers.Count == 2)
			{
				float before = (LeanTouch.Fingers[0].LastScreenPosition - LeanTouch.Fingers[1].LastScreenPosition).magnitude;
				float now = (LeanTouch.Fingers[0].ScreenPosition - LeanTouch.Fingers[1].ScreenPosition).magnitude;
				if (before > 0 && now > 0)
				{
					Zoom *= before / now;
				}
			}
			GetComponent<Camera>().orthographicSize = Zoom;
		}
	}
}
