/*
 * Checks the TV and book recaps through the GUI: a test picks an episode or chapter, plays and
 * steps through its scenes, and reads headers, texts, character lists, bubbles, particles and the
 * progress saved in settings.gal. Stopping, resuming, an episode with no scenes and taps on
 * bubbles are covered as well.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GoTMap.Tests
{
	public class RecapTests : TestScene
	{
		/// <summary>
		/// Direct children's names, inactive ones included unless activeOnly is set; the parent
		/// drops out since its own parent differs.
		/// </summary>
		private string[] Names(string parent, bool activeOnly = false) => Field(parent).GetComponentsInChildren<Transform>(!activeOnly).Where(t => t.parent == Field(parent).transform).Select(t => t.name).ToArray();

		private Slider RecapSlider => scene.gui.tvRecapSlider.GetComponent<Slider>();

		/// <summary>
		/// Follows the first child three levels down and reports whether it is active, which these
		/// tests read as the dead mark.
		/// </summary>
		private bool Dead(string list, string name) => Field(list).GetComponentsInChildren<Transform>(true).First(t => t.name == name).GetChild(0).GetChild(0).GetChild(0).gameObject.activeSelf;

		[Fact]
		public void J12_TVRecapPlaysStepsSwitchesAndStopsAndResumes()
		{
			Start();
			Do("click goToEpisode 1");
			Assert.Equal(new[] { "Location 1", "Location 2" }, Names("particleParent"));
			Do("press Play");
			// The slider starts at 1 of 3, the scene count of episode 1.
			Assert.Equal((1f, 3f), (RecapSlider.value, RecapSlider.maxValue));
			Assert.Equal(("1 - Harrowgate", "Edric at the gate."), (TextOf("sceneHeaderText"), TextOf("sceneText")));
			Assert.Equal(new[] { "Harrowgate1" }, Names("bubbleParent", true));
			Assert.Equal(new[] { "Edric Vane", "Maren Holt" }, Names("sceneMainChars"));
			Assert.Equal(new[] { "Osric the Grey" }, Names("sceneBGChars"));
			Assert.Equal("(0.6, 2, -1.01)", Field("bubbleCharParent").transform.GetChild(0).position.ToString());

			Assert.False(Field("scenePreviousButton").activeSelf);
			Do("click clickSwitchButton");
			Assert.Equal("EDRIC: Hold the gate.", TextOf("sceneText"));
			// Jumping to scene 2 shows Previous and puts back the description, so the button
			// offers the transcript again.
			Do("set TVRecapSlider 2");
			Assert.True(Field("scenePreviousButton").activeSelf);
			Assert.Equal(("2 - Saltmere", "Saltmere burns.", "Switch to Transcript"), (TextOf("sceneHeaderText"), TextOf("sceneText"), TextOf("sceneButtonContentText")));
			Assert.True(Dead("sceneBGChars", "Tamsin Reed"));
			Assert.False(Dead("sceneMainChars", "Edric Vane"));
			Do("click clickSwitchButton");
			Assert.Equal("Transcript not available", TextOf("sceneText"));
			Do("click swipeScene");
			Assert.Equal("Fire spreads through the docks of Saltmere.", TextOf("sceneText"));
			Do("press Next");
			// On the last scene the next-episode button appears; pressing it saves season 1
			// episode 2.
			Assert.Equal(("3 - Harrowgate", "Next episode (2)"), (TextOf("sceneHeaderText"), TextOf("sceneNextEpisodeText")));
			Assert.True(Field("sceneNextEpisode").activeSelf);
			Do("press ScenePrevious");
			Assert.Equal("2 - Saltmere", TextOf("sceneHeaderText"));
			Do("press Next");
			Do("press SceneNextEpisode");
			Assert.Equal((1, 2), (ES2.Load<int>("settings.gal?tag=currentSeason"), ES2.Load<int>("settings.gal?tag=lastEpisode")));

			Do("press Play");
			// After Stop and two seconds, bubbles and particles are cleared and zoom is 20;
			// resuming replays from Location 1.
			Do("press Stop");
			Do("wait 2");
			Assert.Empty(Names("bubbleParent"));
			Assert.Empty(Names("particleParent"));
			Assert.Equal((20f, new Vector3(-20, 0, 0)), (scene.zoom.Zoom, scene.cameraPivot.transform.position));
			Do("click resumeTVDialog");
			Do("press OK");
			Assert.Equal(new[] { "Location 1" }, Names("particleParent"));
		}

		[Fact]
		public void J12_AnEpisodeWithoutScenesOpensTheInfoWindowAndAnUnknownOneDoesNothing()
		{
			Start();
			// Episode 3 has no scenes, so the info window opens; unknown episode 99 leaves
			// lastEpisode at 3.
			Do("click goToEpisode 3");
			Assert.True(GameObject.Find("GUIMenu/Canvas/InfoWindow").activeSelf);
			Assert.True(Field("playButton").activeSelf);
			Do("press OK");
			Assert.Null(GameObject.Find("GUIMenu/Canvas/InfoWindow"));
			Do("click goToEpisode 99");
			Assert.Equal(3, ES2.Load<int>("settings.gal?tag=lastEpisode"));
		}

		[Fact]
		public void J13_BookRecapByChapterStepsAndResumes()
		{
			Start();
			Do("click ScreenView.Transition Books");
			Do("click getBookData 1");
			Assert.Equal(("The Salt Crown", "<size=14>\nReleased in <b>2029</b>\n\n</size><size=15>A tale of the salt cities.</size>"), (TextOf("bookHeader"), TextOf("bookDescription")));
			Do("click createBookChapters 1");
			Assert.Equal("<size=16>Edric I - Year 2\n</size>", Field("chapterContent").transform.GetChild(1).GetComponentInChildren<TMPro.TMP_Text>().text);
			Do("press Prologue");
			Assert.Equal(new Vector3(1, -2, -1), Field("particleParent").transform.GetChild(0).localPosition);
			Do("press Play");
			Assert.Equal(("Chapter 1 - Brackenford", "A stranger at the ford."), (TextOf("sceneHeaderText"), TextOf("sceneText")));
			Assert.Equal(new[] { "Osric the Grey" }, Names("sceneMainChars"));
			Assert.Equal(new[] { "Tamsin Reed" }, Names("sceneBGChars"));
			// Next moves to chapter 2 and saves it; the next press stays in chapter 2 at bubble
			// Harrowgate2, still saving 2.
			Do("press Next");
			Assert.Equal(("Chapter 2 - Harrowgate", 2), (TextOf("sceneHeaderText"), ES2.Load<int>("settings.gal?tag=lastBookChapter")));
			Assert.True(Dead("sceneBGChars", "Tamsin Reed"));
			Do("press Next");
			Assert.Equal(("Chapter 2 - Harrowgate", "Harrowgate2", 2), (TextOf("sceneHeaderText"), Names("bubbleParent", true).Single(), ES2.Load<int>("settings.gal?tag=lastBookChapter")));
			Do("click swipeScene");
			Assert.Equal("Edric rides out to the snowbound pass.", TextOf("sceneText"));
			// Previous goes back and saves chapter 1.
			Do("press Previous");
			Assert.Equal(("Chapter 1 - Brackenford", 1), (TextOf("sceneHeaderText"), ES2.Load<int>("settings.gal?tag=lastBookChapter")));

			Do("press Stop");
			Do("click resumeBookDialog");
			Do("press OK");
			// Resuming after Stop puts the Prologue particle back at 1, -2, -1.
			Assert.Equal(new Vector3(1, -2, -1), Field("particleParent").transform.GetChild(0).localPosition);
		}

		[Fact]
		public void J14_TapsOnCharacterAndSceneBubblesDuringARecap()
		{
			Start();
			Do("click goToEpisode 1");
			Do("press Play");
			Do("wait 3");
			// Three seconds into the recap, this tap hits Edric Vane's bubble.
			Do("tap 732 960");
			Assert.Equal("Edric Vane", TextOf("singleCharHeader"));
			Do("click SingleScreenView.Transition None");
			Do("tap 540 960");
			Assert.Equal(2, scene.panelView.currentScreen);
			// The tap at 540, 1500 closes the scene panel while the small-scene flag is off and
			// opens it once the flag is set.
			Do("tap 540 1500");
			Assert.Equal(0, scene.panelView.currentScreen);
			scene.gui.setSmallSceneBool(true);
			Do("tap 540 1500");
			Assert.Equal(2, scene.panelView.currentScreen);

			Do("press SceneNext");
			Do("wait 3");
			Do("tap 348 960");
			Assert.Equal("Tamsin Reed", TextOf("singleCharHeader"));
		}
	}
}
