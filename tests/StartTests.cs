/*
 * Checks the first start frame by frame and the settings it saves, then a second start that reads
 * changed settings back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace GoTMap.Tests
{
	public class StartTests : TestScene
	{
		[Fact]
		public void J1_LoadsInStepsPlacesTheDataAndRestoresSettingsOnTheNextStart()
		{
			// Start(0) runs no time, so the loading steps are all seen by the 60 single frames
			// below.
			Start(0);
			TMPro.TMP_Text loadingText = Example.Scene.Get<TMPro.TextMeshProUGUI>(scene.gui, "loadingText");
			var steps = new List<string>();
			for (int frame = 0; frame < 60; frame++)
			{
				Engine.Frame();
				steps.Add(scene.progress.currentProgress + " " + loadingText.text);
			}
			// Distinct keeps first occurrences in order, so progress must rise by 0.2 per stage
			// with matching text and end at 1.
			Assert.Equal(new[] { "0.2 Loading Textures...", "0.4 Loading Settlements...", "0.6 Loading Areas...", "0.8 Loading Characters...", "1 Loading Complete!" }, steps.Distinct());
			Assert.False(Example.Scene.Get<GameObject>(scene.gui, "loadingParent").activeSelf);
			Assert.Equal(new[] { "Harrowgate", "Saltmere", "Brackenford", "Old Cairnhold", "Fennick", "Tidewatch" }, scene.map.settlementNames);
			Assert.Equal(new[] { "The Greywood", "Sea of Murmurs", "Ashen Hills", "Mirelow" }, scene.map.areaNames);
			Assert.Equal(new[] { "Maren Holt", "Edric Vane" }, scene.gui.characterNames.Take(2));
			Assert.Equal(1, ES2.Load<int>("settings.gal?tag=timesopened"));
			Assert.Equal("English", ES2.Load<string>("settings.gal?tag=language"));
			Assert.Equal(0.7f, ES2.Load<float>("settings.gal?tag=transTime"));
			Assert.False(ES2.Load<bool>("settings.gal?tag=dark"));

			// Saved values change before the next Start, which counts a second opening and applies
			// transition time 0 and volume 0.5, shown on the slider as 15.
			ES2.Save(0f, "settings.gal?tag=transTime");
			ES2.Save(0.5f, "settings.gal?tag=volume");
			Start();
			Assert.Equal(2, ES2.Load<int>("settings.gal?tag=timesopened"));
			Assert.Equal(0f, scene.gui.transTime);
			Assert.Equal(15f, Example.Scene.Get<MaterialUI.MaterialSlider>(scene.gui, "volumeSlider").slider.value);
			Assert.Equal(0.5f, Example.Scene.Get<AudioSource>(scene.gui, "audioSource").volume);
		}
	}
}
