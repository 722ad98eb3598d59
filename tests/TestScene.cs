using System;
using System.IO;
using GoTMap.Example;
using UnityEngine;

namespace GoTMap.Tests
{
	/// <summary>Starts the app's scene as the start does, on a new database and settings folder of its own.</summary>
	public abstract class TestScene : IDisposable
	{
		protected readonly string folder = Path.Combine(Path.GetTempPath(), "gotmap-test-" + Guid.NewGuid().ToString("N"));
		protected Scene scene;

		protected Scene Start(float seconds = 1)
		{
			Directory.CreateDirectory(folder);
			Engine.Output = TextWriter.Null;
			Screen.width = 1080;
			Screen.height = 1920;
			UM_InAppPurchaseManager.Client = new UM_InAppPurchaseClient();
			UM_InAppPurchaseManager.InAppProducts.Clear();
			scene = Scene.Build(Path.Combine(folder, "gotmap.db"), Path.Combine(folder, "settings"));
			Engine.Run(seconds);
			return scene;
		}

		/// <summary>Runs a line of the start's commands.</summary>
		protected void Do(string command)
		{
			new Commands(scene).Run(command);
		}

		/// <summary>The text of a GUIMenu_2D field: a Text, a TextMeshProUGUI or an object holding one.</summary>
		protected string TextOf(string field)
		{
			object value = Scene.Get<object>(scene.gui, field);
			Component text = value is GameObject holder ? (Component)holder.GetComponent<UnityEngine.UI.Text>() ?? holder.GetComponent<TMPro.TMP_Text>() : (Component)value;
			return text is UnityEngine.UI.Text label ? label.text : ((TMPro.TMP_Text)text).text;
		}

		protected GameObject Field(string field) => Scene.Get<GameObject>(scene.gui, field);

		public void Dispose()
		{
			Engine.Reset();
			Directory.Delete(folder, true);
		}
	}
}
