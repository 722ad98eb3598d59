// Stand-in for the Unity engine's player loop: the scene's root objects, the messages sent to the
// behaviours, the coroutines on a simulated clock, and the lines the engine prints (logs, opened
// URLs, toasts). The start (example/) and the tests drive it a frame at a time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Transform> roots = new List<Transform>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();

		/// <summary>Every line printed since the last Reset: logs, opened URLs, toasts, errors.</summary>
		public static readonly List<string> Printed = new List<string>();
		public static TextWriter Output = Console.Out;
		public static bool QuitRequested;

		public static void Print(string line)
		{
			Printed.Add(line);
			Output.WriteLine(line);
		}

		/// <summary>The active objects of the scene, depth first.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			var stack = new Stack<Transform>(roots.AsEnumerable().Reverse());
			while (stack.Count > 0)
			{
				Transform current = stack.Pop();
				if (!current.gameObject.activeSelf)
				{
					continue;
				}
				yield return current.gameObject;
				for (int i = current.children.Count - 1; i >= 0; i--)
				{
					stack.Push(current.children[i]);
				}
			}
		}

		/// <summary>One frame: Start where due, Update, LateUpdate, then the coroutines and the deferred destroys.</summary>
		public static void Frame()
		{
			float frameRate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			Time.deltaTime = 1f / frameRate;
			Time.time += Time.deltaTime;
			List<Behaviour> behaviours = SceneObjects().SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled).ToList();
			foreach (Behaviour behaviour in behaviours.Where(b => !b.started))
			{
				behaviour.started = true;
				Send(behaviour, "Start");
			}
			foreach (string message in new[] { "Update", "LateUpdate" })
			{
				foreach (Behaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy && b.enabled))
				{
					Send(behaviour, message);
				}
			}
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				if (coroutines.Contains(coroutine) && Time.time >= coroutine.resumeAt)
				{
					Step(coroutine);
				}
			}
			coroutines.RemoveAll(c => c.finished);
			foreach (Object obj in pendingDestroy.ToList())
			{
				Object.DestroyImmediate(obj);
			}
			pendingDestroy.Clear();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - 0.0001f; Time.time < end;)
			{
				Frame();
			}
		}

		/// <summary>Clears the scene, the clock and the input, as a new start of the player would.</summary>
		public static void Reset()
		{
			foreach (Transform root in roots.ToList())
			{
				Object.DestroyImmediate(root.gameObject);
			}
			roots.Clear();
			coroutines.Clear();
			pendingDestroy.Clear();
			Printed.Clear();
			QuitRequested = false;
			Time.time = 0;
			Input.Reset();
		}

		internal static void Step(Coroutine coroutine)
		{
			try
			{
				if (!coroutine.routine.MoveNext())
				{
					coroutine.finished = true;
					return;
				}
			}
			catch (Exception e)
			{
				coroutine.finished = true;
				Debug.LogException(e);
				return;
			}
			object current = coroutine.routine.Current;
			if (current is WWW www)
			{
				www.Wait();
			}
			// null and any other value resume on the next frame.
			coroutine.resumeAt = current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time + Time.deltaTime * 0.5f;
		}

		internal static void Activate(GameObject gameObject)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
			{
				Enable(behaviour);
			}
			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Activate(child.gameObject);
			}
		}

		internal static void Enable(Behaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Send(behaviour, "Awake");
			}
			if (behaviour.enabled)
			{
				Send(behaviour, "OnEnable");
			}
		}

		internal static void Deactivate(GameObject gameObject)
		{
			if (!gameObject.activeSelf)
			{
				return;
			}
			foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().Where(b => b.enabled).ToList())
			{
				Send(behaviour, "OnDisable");
				coroutines.RemoveAll(c => c.owner == behaviour);
			}
			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Deactivate(child.gameObject);
			}
		}

		private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Calls a message method of any access; an exception is logged and the loop goes on, as in the engine.</summary>
		internal static void Send(Behaviour behaviour, string message)
		{
			Type type = behaviour.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				messages[(type, message)] = method;
			}
			try
			{
				method?.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}
	}
}
