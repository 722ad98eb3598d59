using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using MaterialUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GoTMap.Example
{
	/// <summary>
	/// The start: does the engine's part. It builds the scene, runs frames at the app's 30 a second and
	/// reads one command a line from standard input; after each it prints what the screen shows that
	/// changed. The settings folder lies beside the database, so they last between starts.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string databaseFile = Path.GetFullPath(args.Length > 0 ? args[0] : "gotmap.db");
			Scene scene = Scene.Build(databaseFile, Path.ChangeExtension(databaseFile, null) + "-settings");
			var screen = new ScreenWatcher(scene);
			Engine.Run(1);
			screen.PrintChanges();
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line);
				try
				{
					new Commands(scene).Run(line);
				}
				catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException || e is IndexOutOfRangeException)
				{
					Console.WriteLine("? " + e.Message);
				}
				screen.PrintChanges();
			}
			return 0;
		}
	}

	/// <summary>The user's input, given to the simulated device a frame at a time.</summary>
	public class Commands
	{
		private readonly Scene scene;

		public Commands(Scene scene) { this.scene = scene; }

		public void Run(string line)
		{
			string[] words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			float[] numbers = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
			switch (words[0])
			{
				case "tap": Tap(numbers[0], numbers[1]); break;
				case "doubletap": Tap(numbers[0], numbers[1]); Tap(numbers[0], numbers[1]); break;
				case "pinch": Pinch(numbers[0]); break;
				case "scroll": Input.axes["Mouse ScrollWheel"] = numbers[0]; Engine.Frame(); break;
				case "swipe": Swipe(Find(rest)); break;
				case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(rest)); Engine.Frame(); break;
				case "rotate": Rotate(Enum.Parse<DeviceOrientation>(rest)); break;
				case "click": Click(rest); break;
				case "press": Press(rest); break;
				case "type": Type(rest); break;
				case "set": SetValue(rest); break;
				case "wait": Engine.Run(numbers[0]); return;
				default: throw new ArgumentException("unknown command " + words[0]);
			}
			Engine.Run(1);
		}

		private static void Touch(params Vector2[] positions)
		{
			Input.touches.Clear();
			Input.touches.AddRange(positions.Select((p, i) => new UnityEngine.Touch { fingerId = i, position = p }));
			Engine.Frame();
		}

		private static void Tap(float x, float y)
		{
			Touch(new Vector2(x, y));
			Touch();
		}

		/// <summary>Two fingers 300 pixels apart move to F times that over a third of a second.</summary>
		private static void Pinch(float factor)
		{
			var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
			for (int i = 0; i <= 10; i++)
			{
				float half = 150 * (1 + (factor - 1) * i / 10f);
				Touch(centre - new Vector2(half, 0), centre + new Vector2(half, 0));
			}
			Touch();
		}

		/// <summary>A quick swipe to the right that starts on the object.</summary>
		private static void Swipe(GameObject start)
		{
			EventSystem.current.SetSelectedGameObject(start);
			Rect rect = ((RectTransform)start.transform).ScreenRect();
			var from = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
			Touch(from);
			Touch(from + new Vector2(150, 0));
			Touch(from + new Vector2(300, 0));
			Touch();
		}

		private static void Rotate(DeviceOrientation orientation)
		{
			Input.deviceOrientation = orientation;
			bool landscape = orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight;
			if (!landscape && orientation != DeviceOrientation.Portrait && orientation != DeviceOrientation.PortraitUpsideDown)
			{
				// A phone lying flat, or one that can't tell, keeps its screen as it was.
				return;
			}
			int shortSide = Math.Min(Screen.width, Screen.height), longSide = Math.Max(Screen.width, Screen.height);
			Screen.width = landscape ? longSide : shortSide;
			Screen.height = landscape ? shortSide : longSide;
		}

		/// <summary>Calls a public method of the scene's scripts, as a button's listener does: "Method args" or "Object.Method args".</summary>
		private void Click(string text)
		{
			string[] words = text.Split(' ', 2);
			string[] name = words[0].Split('.');
			IEnumerable<MonoBehaviour> scripts = name.Length > 1
				? Find(name[0]).GetComponents<MonoBehaviour>()
				: new MonoBehaviour[] { scene.gui, scene.map, scene.touchCamera };
			string[] args = words.Length > 1 ? words[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
			foreach (MonoBehaviour script in scripts)
			{
				foreach (MethodInfo method in script.GetType().GetMethods().Where(m => m.Name == name[name.Length - 1] && m.GetParameters().Length == args.Length))
				{
					object[] values;
					try
					{
						values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
					}
					catch (FormatException)
					{
						continue;
					}
					object result;
					try
					{
						result = method.Invoke(script, values);
					}
					catch (TargetInvocationException e)
					{
						// A button's listener that throws is logged by the engine, and the app goes on.
						Debug.LogException(e.InnerException);
						return;
					}
					if (result is System.Collections.IEnumerator routine)
					{
						script.StartCoroutine(routine);
					}
					return;
				}
			}
			throw new ArgumentException("no scene script has " + text);
		}

		/// <summary>Clicks the Button of the first active object with that name that has one.</summary>
		private static void Press(string name)
		{
			GameObject target = Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.GetComponentInChildren<Button>() != null) ?? throw new ArgumentException("no active button is named " + name);
			Button button = target.GetComponentInChildren<Button>();
			EventSystem.current.SetSelectedGameObject(target);
			button.onClick.Invoke();
		}

		private static void Type(string text)
		{
			string[] words = text.Split(' ', 2);
			Find(words[0]).GetComponent<InputField>().text = words.Length > 1 ? words[1] : "";
		}

		/// <summary>Moves a slider (a drag on it, released), a scrollbar or a toggle.</summary>
		private static void SetValue(string text)
		{
			string[] words = text.Split(' ', 2);
			GameObject target = Find(words[0]);
			EventSystem.current.SetSelectedGameObject(target);
			if (target.GetComponent<Toggle>() != null)
			{
				target.GetComponent<Toggle>().isOn = words[1] == "on" || words[1] == "true" || words[1] == "1";
				return;
			}
			float value = float.Parse(words[1], CultureInfo.InvariantCulture);
			if (target.GetComponent<Scrollbar>() != null)
			{
				target.GetComponent<Scrollbar>().value = value;
				return;
			}
			Rect rect = ((RectTransform)target.transform).ScreenRect();
			Touch(new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2));
			target.GetComponent<Slider>().value = value;
			Touch();
		}

		private static GameObject Find(string name)
		{
			return Engine.SceneObjects().LastOrDefault(g => g.name == name) ?? throw new ArgumentException("nothing active is named " + name);
		}
	}

	/// <summary>
	/// Prints what changed on the screen: texts shown, hidden or recoloured, the markers and bubbles on
	/// the map with their pixels and icons, the panels, sliders and toggles, screens, progress and the camera.
	/// </summary>
	public class ScreenWatcher
	{
		private readonly Scene scene;
		private Dictionary<Component, (string path, string text)> shown = new Dictionary<Component, (string, string)>();
		private Dictionary<string, string> states = new Dictionary<string, string>();

		public ScreenWatcher(Scene scene) { this.scene = scene; }

		public void PrintChanges()
		{
			var now = new Dictionary<Component, (string path, string text)>();
			var state = new Dictionary<string, string>
			{
				["screens"] = string.Join(" | ", new[] { scene.screenView, scene.singleScreenView, scene.panelView }.Select(v => v.name + " " + v.materialScreen[v.currentScreen].name)),
				["progress"] = scene.progress.currentProgress.ToString(CultureInfo.InvariantCulture),
				["drawer"] = Scene.Get<MaterialNavDrawer>(scene.gui, "navDrawer").gameObject.activeSelf ? "open" : "closed",
				["camera"] = "zoom " + scene.zoom.Zoom.ToString("0.###", CultureInfo.InvariantCulture) + " at " + scene.cameraPivot.transform.position,
				["audio volume"] = Scene.Get<AudioSource>(scene.gui, "audioSource").volume.ToString("0.###", CultureInfo.InvariantCulture),
			};
			Camera camera = Camera.main;
			float pixelsPerUnit = Screen.height / (2 * camera.orthographicSize);
			Transform[] markerParents = new[] { "map", "particleParent", "bubbleParent", "bubbleCharParent" }.Select(f => Scene.Get<GameObject>(scene.gui, f).transform).ToArray();
			foreach (GameObject gameObject in Engine.SceneObjects())
			{
				foreach (Graphic graphic in gameObject.GetComponents<Graphic>().Where(g => g is Text || g is TMP_Text))
				{
					string text = graphic is Text label ? label.text : ((TMP_Text)graphic).text;
					if (text.Length > 0)
					{
						now[graphic] = (Path(graphic.transform), "\"" + text.Replace("\n", "\\n") + "\"" + (graphic.color.Equals(Color.white) ? "" : " " + graphic.color));
					}
				}
				string path = Path(gameObject.transform);
				if (markerParents.Contains(gameObject.transform.parent))
				{
					Vector3 pixel = (gameObject.transform.position - camera.transform.position) * pixelsPerUnit + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
					Sprite icon = gameObject.GetComponentInChildren<Image>()?.sprite;
					bool onScreen = pixel.x >= 0 && pixel.x <= Screen.width && pixel.y >= 0 && pixel.y <= Screen.height;
					state[path] = (onScreen ? "at (" + Math.Round(pixel.x) + ", " + Math.Round(pixel.y) + ")" : "off the screen") + (string.IsNullOrEmpty(icon?.name) ? "" : ", icon " + icon.name);
				}
				if (gameObject.transform == scene.gui.infoPanel || gameObject.transform == scene.gui.miniScene)
				{
					var panel = (RectTransform)gameObject.transform;
					state[path] = (panel.anchorMax.y == 1 ? "expanded, " : "collapsed, ") + Math.Round(panel.ScreenRect().height) + " px high";
				}
				if (gameObject.GetComponent<Slider>() is Slider slider)
				{
					state[path] = slider.value.ToString(CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString(CultureInfo.InvariantCulture);
				}
				if (gameObject.GetComponent<Toggle>() is Toggle toggle)
				{
					state[path] = toggle.isOn ? "on" : "off";
				}
			}
			foreach (var pair in now.Where(p => !shown.TryGetValue(p.Key, out var before) || before != p.Value))
			{
				Console.WriteLine(pair.Value.path + ": " + pair.Value.text);
			}
			foreach (var gone in shown.Where(p => !now.ContainsKey(p.Key)))
			{
				Console.WriteLine(gone.Value.path + ": (hidden)");
			}
			shown = now;
			foreach (var pair in state.Where(p => !states.TryGetValue(p.Key, out string before) || before != p.Value))
			{
				Console.WriteLine(pair.Key + ": " + pair.Value);
			}
			foreach (string gone in states.Keys.Where(k => !state.ContainsKey(k)))
			{
				Console.WriteLine(gone + ": (hidden)");
			}
			states = state;
		}

		private static string Path(Transform transform)
		{
			return transform.parent == null ? transform.name : Path(transform.parent) + "/" + transform.name;
		}
	}
}
