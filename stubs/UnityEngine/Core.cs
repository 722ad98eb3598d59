// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour and
// MonoBehaviour, with the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable) and the
// coroutines that the engine's frame loop (Engine) calls. Written from what this project's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Like the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Unity appends the type in parentheses, as "Cube (UnityEngine.GameObject)"; this stub
		/// gives the name alone.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>Clones the whole hierarchy with its components; references inside it point into the clone.</summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.transform.SetParent(parent, worldPositionStays);
			Engine.Activate(copy);
			return (T)map[original];
		}

		private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name, while Unity adds "(Clone)" to the name of the
			// instantiated root.
			var copy = new GameObject(source.name, source.transform, map);
			copy.tag = source.tag;
			copy.activeSelfValue = source.activeSelf;
			foreach (Component component in source.components.Skip(1))
			{
				map[component] = copy.AddComponent(component.GetType(), false);
			}
			foreach (Transform child in source.transform.children)
			{
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		// Copies the serialized fields (public or [SerializeField]) as the engine does.
		private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsDefined(typeof(NonSerializedAttribute)) || !(field.IsPublic || field.IsDefined(typeof(SerializeField))))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object reference)
			{
				return map.TryGetValue(reference, out Object inClone) ? inClone : reference;
			}
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			// Unity deep-copies the serialized fields of plain serializable classes; here any
			// class with a parameterless constructor comes out below as a new default instance.
			if (value == null || value is string || value.GetType().IsValueType || value.GetType().GetConstructor(Type.EmptyTypes) == null)
			{
				return value;
			}
			// Events and other plain classes: a fresh one, as runtime listeners are not copied.
			return Activator.CreateInstance(value.GetType());
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Engine.pendingDestroy.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null)
			{
				return;
			}
			// Given a component, this stub destroys its whole GameObject, while Unity removes only
			// that component.
			GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
			if (gameObject.activeInHierarchy)
			{
				Engine.Deactivate(gameObject);
			}
			gameObject.transform.SetParent(null, false);
			Engine.roots.Remove(gameObject.transform);
			MarkDestroyed(gameObject);
		}

		private static void MarkDestroyed(GameObject gameObject)
		{
			gameObject.destroyed = true;
			foreach (Component component in gameObject.components)
			{
				component.destroyed = true;
			}
			foreach (Transform child in gameObject.transform.children)
			{
				MarkDestroyed(child.gameObject);
			}
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		[NonSerialized] internal bool activeSelfValue = true;
		[NonSerialized] internal readonly List<Component> components = new List<Component>();

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null, null) { }

		internal GameObject(string name, Transform like, Dictionary<Object, Object> map)
		{
			this.name = name;
			// Every object gets a RectTransform here, while Unity gives a plain Transform to a
			// GameObject created from script.
			var transform = new RectTransform { gameObject = this };
			components.Add(transform);
			if (map != null)
			{
				map[like.gameObject] = this;
				map[like] = transform;
			}
			Engine.roots.Add(transform);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			if (wasActive)
			{
				Engine.Deactivate(this);
			}
			activeSelfValue = value;
			if (!wasActive && activeInHierarchy)
			{
				Engine.Activate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T), true);
		}

		internal Component AddComponent(Type type, bool awaken)
		{
			// No RequireComponent or DisallowMultipleComponent check is made, though Unity applies
			// both when adding a component.
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (awaken && activeInHierarchy && component is Behaviour behaviour)
			{
				Engine.Enable(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		private static void Collect<T>(GameObject gameObject, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !gameObject.activeInHierarchy)
			{
				return;
			}
			found.AddRange(gameObject.components.OfType<T>());
			foreach (Transform child in gameObject.transform.children)
			{
				Collect(child.gameObject, includeInactive, found);
			}
		}

		/// <summary>
		/// Finds an active root by name, then walks a "Root/Child/..." path through its children; as in
		/// the engine, an inactive object is not found.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			// A single name is matched only against roots here; Unity's GameObject.Find also finds
			// an active object of that name deeper down.
			Transform found = Engine.roots.FirstOrDefault(root => root.name == path[0] && root.gameObject.activeInHierarchy);
			for (int i = 1; i < path.Length && found != null; i++)
			{
				found = found.children.FirstOrDefault(child => child.name == path[i]);
			}
			return found == null || !found.gameObject.activeInHierarchy ? null : found.gameObject;
		}
	}

	public class Component : Object
	{
		[NonSerialized] private GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		public Transform transform { get { return owner.transform; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		[NonSerialized] internal bool awoken, started;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal bool finished;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// This stub starts a coroutine on an inactive object too, where Unity logs an error
			// and does not start it.
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Step(coroutine);
			if (!coroutine.finished)
			{
				Engine.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.coroutines.RemoveAll(c => c.routine == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.coroutines.RemoveAll(c => c.owner == this);
		}
	}
}
