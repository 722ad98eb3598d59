// Stand-in for the rest of the Unity runtime that the scripts call: the clock, the screen, the
// simulated input (touches, keys, axes, device orientation), the application's folders and URLs,
// logging, asset bundles and resources, WWW, audio, canvases and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { Android }
	public enum KeyCode { Escape, Menu }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public abstract class PropertyAttribute : Attribute { }

	public static class Time
	{
		public static float time;
		public static float deltaTime = 1f / 30;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1080, height = 1920;
		public static float dpi = 440;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>The device's input, set by the start (or a test) a frame at a time.</summary>
	public static class Input
	{
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Portrait;
		public static readonly List<Touch> touches = new List<Touch>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }

		internal static void EndFrame()
		{
			keysDown.Clear();
			axes.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			touches.Clear();
			deviceOrientation = DeviceOrientation.Portrait;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "gotmap");

		public static void OpenURL(string url) { Engine.Print("open URL: " + url); }

		public static void Quit()
		{
			Engine.QuitRequested = true;
			Engine.Print("quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print("log: " + message); }

		public static void LogException(Exception exception) { Engine.Print("exception: " + exception); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
	}

	public class Sprite : Object { }

	public class Material : Object { }

	public static class Resources
	{
		/// <summary>The project ships no Resources folder, so nothing is found.</summary>
		public static Object Load(string path, Type systemTypeInstance) { return null; }
	}

	/// <summary>An asset bundle file; its assets are blank placeholders named as asked.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundle LoadFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle { name = Path.GetFileName(path) } : null;
		}

		public T LoadAsset<T>(string name) where T : Object, new()
		{
			return new T { name = name };
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A real HTTP GET with a short time-out; error is set when it fails.</summary>
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };
		private readonly Task request;
		public string error;

		public WWW(string url)
		{
			request = Fetch(url);
		}

		private async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		internal void Wait() { request.Wait(); }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
	}
}
