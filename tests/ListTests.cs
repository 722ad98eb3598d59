/*
 * Checks the example's list screens for characters, areas, settlements and seasons: each test
 * calls Start, drives the scene through Do commands such as click, type, press, set, rotate and
 * tap, and then reads the children under a named list parent, their text and colours, and the
 * screen and zoom state. Both the list contents and the detail screens that open from an entry are
 * covered.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GoTMap.Tests
{
	public class ListTests : TestScene
	{
		/// <summary>
		/// Collects every child of the named parent in child order, inactive ones included, so a
		/// test can tell search-hidden entries by activeSelf; Field is called once for the count
		/// and once for each index.
		/// </summary>
		private GameObject[] Items(string parent) => Enumerable.Range(0, Field(parent).transform.childCount).Select(i => Field(parent).transform.GetChild(i).gameObject).ToArray();

		/// <summary>
		/// First throws if no child has that name, which fails the test instead of returning null.
		/// </summary>
		private GameObject Item(string parent, string name) => Items(parent).First(g => g.name == name);

		/// <summary>
		/// Near-black colour that, in the default mode, is expected on the entry text while the
		/// background image stays white; the dark setting swaps the two.
		/// </summary>
		private static readonly Color dark = new Color(0.1f, 0.1f, 0.1f, 1f);

		[Fact]
		public void J6_AnEntryPerCharacterWithAPortraitBySceneCount()
		{
			Start();
			Assert.Equal(new[] { "Maren Holt", "Edric Vane" }, Items("characterParent").Take(2).Select(g => g.name));
			Assert.Equal(24, Items("characterParent").Length);
			Assert.Contains("Tamsin Reed", scene.gui.noPortraitCharacterNames);
			Character edric = Item("characterParent", "Edric Vane").GetComponent<Character>(), osric = Item("characterParent", "Osric the Grey").GetComponent<Character>();
			Assert.Equal(("edric", "unknown"), (edric.image.sprite.name, osric.image.sprite.name));
			Assert.Equal("\n<size=16>Played by <b>Tom Ashby</b>\n\n</size><size=15>Lord of Harrowgate.</size>", edric.textMeshPRO.text);
			Assert.Equal("\n<size=15>A wandering teller.</size>", osric.textMeshPRO.text);
			Assert.Equal((Color.white, dark), (edric.darkmodeImage.color, edric.textMeshPRO.color));

			// After a true is saved under the dark tag, the second Start must rebuild the list
			// with the background image dark and the text white, so the entry is looked up again
			// from the new scene.
			ES2.Save(true, "settings.gal?tag=dark");
			Start();
			edric = Item("characterParent", "Edric Vane").GetComponent<Character>();
			Assert.Equal((dark, Color.white), (edric.darkmodeImage.color, edric.textMeshPRO.color));
		}

		[Fact]
		public void J7_SearchFromThreeLettersScrollAndTurnResizeTheEntries()
		{
			Start();
			Do("click ScreenView.Transition Characters");
			// Two letters must leave all entries visible, since filtering only starts at three;
			// three letters cut the list down to one entry.
			Do("type SearchCharacters Ma");
			Assert.All(Items("characterParent"), g => Assert.True(g.activeSelf));
			Do("type SearchCharacters mar");
			Assert.Equal(new[] { "Maren Holt" }, Items("characterParent").Where(g => g.activeSelf).Select(g => g.name));
			Do("type SearchCharacters ");
			Assert.All(Items("characterParent"), g => Assert.True(g.activeSelf));
			// Before scrolling, 21 of the 24 entries show their second child; setting the
			// scrollbar to 0.9 is expected to make every entry show it.
			Assert.Equal(21, Items("characterParent").Count(g => g.transform.GetChild(1).gameObject.activeSelf));
			Do("set CharScrollbar 0.9");
			Assert.All(Items("characterParent"), g => Assert.True(g.transform.GetChild(1).gameObject.activeSelf));

			// The first entry's height is reset to -1 so that the check after the rotation proves
			// the turn to landscape set it to 128, rather than an earlier value staying in place.
			Items("characterParent")[0].GetComponent<LayoutElement>().minHeight = -1;
			Do("rotate LandscapeLeft");
			Assert.Equal(128f, Items("characterParent")[0].GetComponent<LayoutElement>().minHeight);
		}

		[Fact]
		public void J8_CharacterDetailWithQuotesPortraitsAndTheMoreInfoLink()
		{
			Start();
			Do("click ScreenView.Transition Characters");
			Do("press Edric Vane");
			Assert.Equal("SingleChar", scene.singleScreenView.materialScreen[scene.singleScreenView.currentScreen].name);
			Assert.Equal(("Edric Vane", "The stern lord of Harrowgate.\n\n", "He held the pass for twenty winters."), (TextOf("singleCharHeader"), TextOf("singleCharDescription"), TextOf("singleCharHistory")));
			GameObject[] rows = Items("quoteParent");
			// Each quote row holds its two speaker portraits at child 2, then 0, then side 0 or 1,
			// then 0; its text sits at child 2, then 1.
			Image Portrait(int row, int side) => rows[row].transform.GetChild(2).GetChild(0).GetChild(side).GetChild(0).GetComponent<Image>();
			Assert.Equal(("edric", "maren"), (Portrait(0, 0).sprite.name, Portrait(0, 1).sprite.name));
			// The second row has only one speaker, so its second side is hidden and the row is
			// given a height of 128.
			Assert.False(rows[1].transform.GetChild(2).GetChild(0).GetChild(1).gameObject.activeSelf);
			Assert.Equal(128f, rows[1].GetComponent<LayoutElement>().minHeight);
			Assert.Equal(("unknown", "unknown"), (Portrait(2, 0).sprite.name, Portrait(2, 1).sprite.name));
			Assert.Equal("<size=13><b>Season 1, Episode 1</b>\n\n</size><size=13>Hold the gate until dawn.</size>", rows[0].transform.GetChild(2).GetChild(1).GetComponent<TMPro.TMP_Text>().text);

			// With the screen at 1080 by 1920 pixels, x 540 is the horizontal centre; the tap is
			// expected to land on the more-info link and print the opened URL.
			Do("tap 540 620");
			Assert.Contains("open URL: https://wiki.example/Edric_Vane", Engine.Printed);
			// Moving right shows the next character, whose detail has no quotes, so the quote rows
			// from before must be gone.
			Do("press Right");
			Assert.Equal("Maren Holt", TextOf("singleCharHeader"));
			Assert.Empty(Items("quoteParent"));
		}

		[Fact]
		public void J9_AreasListSearchDetailAndShowOnMapZoomByFont()
		{
			Start();
			Assert.Equal(scene.map.areaNames, Items("areaParent").Select(g => g.name));
			Do("click ScreenView.Transition Areas");
			Do("type SearchAreas hill");
			Assert.Equal(new[] { "Ashen Hills" }, Items("areaParent").Where(g => g.activeSelf).Select(g => g.name));
			Do("press Ashen Hills");
			Assert.Equal(("SingleArea", "Ashen Hills", "Bare hills under a pale sky."), (scene.singleScreenView.materialScreen[scene.singleScreenView.currentScreen].name, TextOf("singleAreaHeader"), TextOf("singleAreaText")));
			Do("press ShowOnMap");
			// Showing this area on the map must set zoom 6 and move the camera pivot to (0, -1,
			// -1); the second area checked below gives zoom 3, so the zoom differs by area.
			Assert.Equal((6f, new Vector3(0, -1, -1)), (scene.zoom.Zoom, scene.cameraPivot.transform.position));
			Assert.Equal((1, "Ashen Hills - Mountains", "Bare hills under a pale sky."), (scene.panelView.currentScreen, TextOf("infoPanelHeaderText"), TextOf("infoPanelText")));

			scene.gui.getAreaInfo("The Greywood");
			scene.gui.goToArea();
			Assert.Equal(3f, scene.zoom.Zoom);
		}

		[Fact]
		public void J10_SettlementsListSearchDetailAndShowOnMapWithTheLabelGreen()
		{
			Start();
			Assert.Equal(scene.map.settlementNames, Items("settlementParent").Select(g => g.name));
			Do("click ScreenView.Transition Settlements");
			Do("type SearchSettlements ck");
			Assert.Equal(new[] { "Brackenford", "Fennick" }, Items("settlementParent").Where(g => g.activeSelf).Select(g => g.name));
			Do("press Fennick");
			Assert.Equal(("SingleSettlement", "Fennick", "A fishing village among the reeds."), (scene.singleScreenView.materialScreen[scene.singleScreenView.currentScreen].name, TextOf("singleSettlementHeader"), TextOf("singleSettlementText")));
			Do("press ShowOnMap");
			// A settlement is shown at zoom 1, with the camera pivot on its position and the same
			// z of -1 as for an area.
			Assert.Equal((1f, new Vector3(1.2f, 0.5f, -1)), (scene.zoom.Zoom, scene.cameraPivot.transform.position));
			Assert.Equal(("Fennick - Village", "A fishing village among the reeds."), (TextOf("infoPanelHeaderText"), TextOf("infoPanelText")));
			// Index 4 of map.settlements is the entry whose label must turn green after ShowOnMap.
			Assert.Equal(Color.green, scene.map.settlements[4].GetComponent<Settlement>().textMeshPRO.color);
		}

		[Fact]
		public void J11_SeasonEpisodesAndTheEpisodeScreen()
		{
			Start();
			Do("click ScreenView.Transition Seasons");
			Do("click generateEpisodes 2");
			Do("press Info");
			Do("click getSeasonData 1");
			// Season 1 is built with generateEpisodes 2 and getSeasonData 1 before its header,
			// description and image are read, and the image sprite is expected to be named s1.
			Assert.Equal(("Season 1", "<size=14>\nReleased in <b>2031</b>\n\n</size><size=15>The first season.</size>", "s1"), (TextOf("seasonHeader"), TextOf("seasonDescription"), Example.Scene.Get<Image>(scene.gui, "singleSeasonImage").sprite.name));
			Do("click generateEpisodes 1");
			Assert.Equal(new[] { "e1", "e2" }, Items("tvSeriesParent").Select(g => g.name));
			Assert.Equal("<size=15><b>S1E2 - Salt and Iron</b></size>\n", Items("tvSeriesParent")[1].GetComponentInChildren<TMPro.TMP_Text>().text);
			Do("press Info");
			// Screen 7 of the single screen view is the episode screen, and its header joins the
			// season and episode numbers.
			Assert.Equal((7, "Season 1 Episode 1"), (scene.singleScreenView.currentScreen, TextOf("singleEpisodeHeader")));
			Assert.Equal("<size=20><b><align=\"center\">The Grey Pass</align></b></size>\n\nEdric holds the pass.", TextOf("singleEpisodeText"));
			Do("press GoToEpisode");
			// Going to the episode must leave two children under the particle parent and no
			// InfoWindow found; choosing the second episode from the seasons list afterwards must
			// leave one.
			Assert.Equal((2, null), (Field("particleParent").transform.childCount, GameObject.Find("GUIMenu/Canvas/InfoWindow")));
			Do("click ScreenView.Transition Seasons");
			Do("press e2");
			Assert.Equal(1, Field("particleParent").transform.childCount);
		}
	}
}
