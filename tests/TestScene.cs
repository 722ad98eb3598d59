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

		public void Dispose()
		{
			Engine.Reset();
			Directory.Delete(folder, true);
		}
	}
}
