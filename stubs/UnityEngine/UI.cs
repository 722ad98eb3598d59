// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events, and UnityEditor.Events for
// the scene's own listeners), the event system (UnityEngine.EventSystems) that finds the UI under a
// point on the screen, and two namespaces that the scripts name but call nothing from
// (SceneManagement, SocialPlatforms).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();
		internal readonly List<UnityAction> persistentListeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		/// <summary>Removes the listeners added at run time; the scene's own stay, as in the engine.</summary>
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction listener in persistentListeners.Concat(listeners).ToList())
			{
				Call(() => listener());
			}
		}

		/// <summary>As in the engine, a listener's exception is logged and the other listeners still run.</summary>
		internal static void Call(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> listener in listeners.ToList())
			{
				UnityEvent.Call(() => listener(arg0));
			}
		}
	}
}

namespace UnityEditor.Events
{
	/// <summary>The editor's way to wire a listener into the scene, where a run cannot remove it.</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.persistentListeners.Add(call); }
	}
}

namespace UnityEngine.UI
{
	/// <summary>Anything drawn on a canvas; a raycast target is found by the event system under a point.</summary>
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : MonoBehaviour
	{
		[SerializeField] private string m_Text = "";
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; onValueChanged.Invoke(value); }
		}
	}

	public class Scrollbar : MonoBehaviour
	{
		public float value;
	}

	public class Slider : MonoBehaviour
	{
		[SerializeField] private float m_Value;
		public float minValue;
		public float maxValue = 1;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		/// <summary>Kept between minValue and maxValue; a change calls onValueChanged.</summary>
		public float value
		{
			get { return m_Value; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue, maxValue);
				if (clamped != m_Value)
				{
					m_Value = clamped;
					onValueChanged.Invoke(clamped);
				}
			}
		}
	}

	public class Toggle : MonoBehaviour
	{
		[SerializeField] private bool m_IsOn;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				if (value != m_IsOn)
				{
					m_IsOn = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class LayoutElement : MonoBehaviour
	{
		public float minHeight = -1;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;

		[NonSerialized] private GameObject selected;

		public GameObject currentSelectedGameObject { get { return selected; } }

		public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

		void OnEnable() { current = this; }

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		/// <summary>The active raycast targets of screen-space canvases under the point, topmost first.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			foreach (GameObject gameObject in Engine.SceneObjects().Reverse())
			{
				UI.Graphic graphic = gameObject.GetComponent<UI.Graphic>();
				Canvas canvas = ScreenCanvas(gameObject.transform);
				if (graphic != null && graphic.enabled && graphic.raycastTarget && canvas != null && graphic.rectTransform.ScreenRect().Contains(eventData.position))
				{
					raycastResults.Add(new RaycastResult { gameObject = gameObject });
				}
			}
		}

		private static Canvas ScreenCanvas(Transform transform)
		{
			for (; transform != null; transform = transform.parent)
			{
				Canvas canvas = transform.GetComponent<Canvas>();
				if (canvas != null)
				{
					return canvas.renderMode == RenderMode.WorldSpace ? null : canvas;
				}
			}
			return null;
		}
	}

	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Named by a using; nothing in it is called.</summary>
	public static class SceneManager { }
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Named by a using; nothing in it is called.</summary>
	public static class Social { }
}
