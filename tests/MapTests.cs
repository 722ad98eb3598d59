/*
 * Checks the map scene: each test calls Start for a fresh scene, drives it with command lines
 * through Do and reads state back from scene.map, scene.gui, the zoom and the panel views.
 * Settlement markers and area labels are both found by name in scene.map.settlements, so the
 * helpers below serve both.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GoTMap.Tests
{
	public class MapTests : TestScene
	{
		/// <summary>
		/// First throws when no name matches, so a renamed entry fails here rather than at an
		/// assertion.
		/// </summary>
		private GameObject OnMap(string name) => scene.map.settlements.First(s => s.name == name);

		private Settlement Marker(string name) => OnMap(name).GetComponent<Settlement>();

		private string InfoHeader => Example.Scene.Get<GameObject>(scene.gui, "infoPanelHeaderText").GetComponent<Text>().text;

		[Fact]
		public void J2_OneMarkerPerTownWithCoordinatesDrawnAndSizedByType()
		{
			Start();
			Assert.Equal(new[] { "Harrowgate", "Saltmere", "Brackenford", "Old Cairnhold", "Fennick", "Tidewatch" }, scene.map.settlementNames);
			Assert.Equal("Brackenford", Marker("Brackenford").textMeshPRO.text);
			Assert.Equal(new Vector3(0.5f, 2f, -0.14f), OnMap("Harrowgate").transform.position);
			Assert.Equal(1.05f, Marker("Saltmere").textPosition.localPosition.y, 4);
			Assert.Equal("Castle", Marker("Harrowgate").image.sprite.name);
			Assert.Equal("Village", Marker("Fennick").image.sprite.name);
			// Collider width and canvas scale follow the type: 0.3 and 0.2 here, 0.2 and 0.1 for
			// the village Fennick, 0.5 and 0.3 for Tidewatch.
			Assert.Equal((0.3f, 0.2f), (Marker("Old Cairnhold").boxCollider.size.x, Marker("Old Cairnhold").canvasScale.localScale.x));
			Assert.Equal((0.2f, 0.1f), (Marker("Fennick").boxCollider.size.x, Marker("Fennick").canvasScale.localScale.x));
			Assert.Equal((0.5f, 0.3f), (Marker("Tidewatch").boxCollider.size.x, Marker("Tidewatch").canvasScale.localScale.x));
			Assert.Equal(("City", "Holdfast"), (scene.gui.infoType[5], scene.gui.infoType2[5]));
			Assert.Equal(new[] { "Saltmere", "Tidewatch" }, scene.gui.cities.Select(c => c.name));
		}

		[Fact]
		public void J3_AreaLabelsTurnedSizedTaggedAndBentByTheirCurve()
		{
			Start();
			GameObject sea = OnMap("Sea of Murmurs"), wood = OnMap("The Greywood");
			// The sea label is tagged Area12, shown and turned 15 degrees about z; the wood has
			// the plain Area tag and starts hidden.
			Assert.Equal(("Area12", true, 15f), (sea.tag, sea.activeSelf, sea.transform.rotation.eulerAngles.z));
			Assert.Equal(("Area", false), (wood.tag, wood.activeSelf));
			Assert.Equal(new Vector3(4, 1.5f, 1), sea.GetComponent<BoxCollider>().size);
			Assert.Equal(new Vector3(2.5f, 0.5f, 1), wood.GetComponent<BoxCollider>().size);
			Assert.Equal(new Vector3(3, 0.6f, 1), OnMap("Ashen Hills").GetComponent<BoxCollider>().size);
			Assert.Equal(new Vector3(0.5f, 0.3f, 1), OnMap("Mirelow").GetComponent<BoxCollider>().size);
			Assert.Equal("forest", wood.GetComponentInChildren<Image>(true).sprite.name);
			Assert.Null(sea.GetComponentInChildren<Image>(true));
			TMP_Text label = sea.GetComponentInChildren<TextMeshPro>();
			Assert.Equal(("Sea of Murmurs", 20f, 0.1f), (label.text, label.fontSize, label.GetComponent<WarpTextAround>().CurveScale));

			Do("scroll -1");
			Vector3[] vertices = label.textInfo.meshInfo[0].vertices;
			// Each character is a quad of four vertices, so index 7 * 4 is the first vertex of the
			// eighth character; the first and last vertices must then sit level within three
			// decimals.
			Assert.True(vertices[7 * 4].y > vertices[0].y + 10, "the middle of the label is lifted above its ends");
			Assert.Equal(vertices[0].y, vertices[vertices.Length - 1].y, 3);
		}

		[Fact]
		public void J4_TapPicksASettlementOrAnAreaAndShowsItInThePanel()
		{
			Start();
			// The tap at 860, 320 hits Brackenford: panel screen 1 opens with a name - type header
			// and the marker text turns green.
			Do("tap 860 320");
			Assert.Equal(1, scene.panelView.currentScreen);
			Assert.Equal("Brackenford - Town", InfoHeader);
			Assert.Equal("A market town at the river crossing.", Example.Scene.Get<GameObject>(scene.gui, "infoPanelText").GetComponent<TextMeshProUGUI>().text);
			Assert.Equal(Color.green, Marker("Brackenford").textMeshPRO.color);

			// Selecting another settlement turns the earlier marker white again.
			Do("tap 700 1600");
			Assert.Equal("Harrowgate - Castle", InfoHeader);
			Assert.Equal((Color.white, Color.green), (Marker("Brackenford").textMeshPRO.color, Marker("Harrowgate").textMeshPRO.color));

			Do("tap 540 640");
			Assert.Equal("Ashen Hills - Mountains", InfoHeader);
			Assert.Equal("Bare hills under a pale sky.", Example.Scene.Get<GameObject>(scene.gui, "infoPanelText").GetComponent<TextMeshProUGUI>().text);

			// This tap closes the panel to screen 0 and clears the green highlight.
			Do("tap 540 1200");
			Assert.Equal(0, scene.panelView.currentScreen);
			Assert.Equal(Color.white, Marker("Harrowgate").textMeshPRO.color);
		}

		[Fact]
		public void J4_DescriptionsComeInTheLanguageAndNothingForAnUnknownName()
		{
			Start();
			// An unknown name gives null rather than throwing; areas use a lookup of their own.
			Assert.Equal("Un castillo gris sobre el paso del norte.", scene.map.getSettlementDescription("Spanish", "Harrowgate"));
			Assert.Null(scene.map.getSettlementDescription("English", "Nowhere"));
			Assert.Equal("A small marsh of slow water.", scene.map.getAreaDescription("English", "Mirelow"));
		}

		[Fact]
		public void J5_DoubleTapWheelAndPinchZoomAndShowBigOrSmallNames()
		{
			Start();
			// A double tap gives zoom 1.5, moves the pivot to x 0.5 and scales the first city
			// label to 0.75.
			Do("doubletap 700 960");
			Assert.Equal(1.5f, scene.zoom.Zoom, 3);
			Assert.Equal(new Vector3(0.5f, 0, -10), scene.cameraPivot.transform.position);
			Assert.Equal(0.75f, scene.gui.cities[0].transform.localScale.x, 3);

			// At zoom 7.5 the town Brackenford hides while the city Saltmere and the sea label
			// stay shown.
			Do("scroll -4");
			Assert.Equal(7.5f, scene.zoom.Zoom, 3);
			Assert.Equal(1.5f, scene.gui.cities[0].transform.localScale.x, 3);
			Assert.False(OnMap("Brackenford").activeSelf);
			Assert.True(OnMap("Saltmere").activeSelf);
			Assert.True(OnMap("Sea of Murmurs").activeSelf);

			// A pinch by 2 halves 7.5 to 3.75; after the tap, Brackenford and Mirelow show again
			// and Ashen Hills hides.
			Do("pinch 2");
			Assert.Equal(3.75f, scene.zoom.Zoom, 2);
			Do("tap 540 960");
			Assert.True(OnMap("Brackenford").activeSelf);
			Assert.True(OnMap("Mirelow").activeSelf);
			Assert.False(OnMap("Ashen Hills").activeSelf);
		}

		[Fact]
		public void J5_ZoomIsClampedAndTheGlideStaysInsideTheMap()
		{
			Start();
			// Zoom clamps at 20 here however far the scroll goes, and after scroll 0.99 below it
			// clamps at 0.15; a double tap from 0.15 gives 0.6.
			Do("scroll -100");
			Assert.Equal(20f, scene.zoom.Zoom);
			// From 20 a double tap near the screen edge gives 10, and the glide stops at 11.23,
			// 15.5 instead of following the tap off the map.
			Do("doubletap 1079 1750");
			Assert.Equal(10f, scene.zoom.Zoom, 3);
			Assert.Equal("(11.23, 15.5, -10)", scene.cameraPivot.transform.position.ToString());
			Do("scroll 0.99");
			Assert.Equal(0.15f, scene.zoom.Zoom);
			Do("doubletap 540 960");
			Assert.Equal(0.6f, scene.zoom.Zoom, 3);
		}

		[Fact]
		public void J15_PanelsExpandAndCollapseToTheirHeightForTheOrientation()
		{
			Start();
			RectTransform info = scene.gui.infoPanel, mini = scene.gui.miniScene;
			// The first swipe expands the info panel to its full anchors with the arrow at 90 and
			// the scrollbar shown; the second collapses it to a 104 high strip with the arrow at
			// 270.
			scene.gui.swipePanel();
			Assert.Equal((Vector2.one, Vector2.zero, 90f), (info.anchorMax, info.offsetMax, Example.Scene.Get<GameObject>(scene.gui, "infoPanelArrow").transform.localEulerAngles.z));
			Assert.True(Example.Scene.Get<GameObject>(scene.gui, "miniPanelScrollbar").activeSelf);
			scene.gui.swipePanel();
			Assert.Equal((new Vector2(1, 0), 104f, 270f), (info.anchorMax, info.offsetMax.y, Example.Scene.Get<GameObject>(scene.gui, "infoPanelArrow").transform.localEulerAngles.z));
			Assert.False(Example.Scene.Get<GameObject>(scene.gui, "miniPanelScrollbar").activeSelf);

			// FaceUp after LandscapeLeft keeps the landscape height of 1080, where the collapsed
			// info panel is 85 high.
			Do("rotate LandscapeLeft");
			Do("rotate FaceUp");
			Assert.Equal(1080, Screen.height);
			scene.gui.swipePanel();
			scene.gui.swipePanel();
			Assert.Equal(85f, info.offsetMax.y);
			Do("click goToEpisode 1");
			Do("press Play");
			// Arrow toggles the mini scene panel, whose main character list shows only when
			// expanded; collapsed it is 104 high in landscape and 122 in portrait.
			Do("press Arrow");
			Assert.Equal((Vector2.one, true), (mini.anchorMax, Example.Scene.Get<GameObject>(scene.gui, "sceneMainChars").activeSelf));
			Do("press Arrow");
			Assert.Equal((new Vector2(1, 0), 104f, false), (mini.anchorMax, mini.offsetMax.y, Example.Scene.Get<GameObject>(scene.gui, "sceneMainChars").activeSelf));
			Do("rotate Portrait");
			scene.gui.swipeScene();
			scene.gui.swipeScene();
			Assert.Equal(122f, mini.offsetMax.y);
		}

		[Fact]
		public void J21_SwipeStartingOnTheBarClicksItsButtons()
		{
			Start();
			GameObject drawer = Example.Scene.Get<MaterialUI.MaterialNavDrawer>(scene.gui, "navDrawer").gameObject;
			// Only a swipe starting on the Bar opens the nav drawer.
			Do("swipe MapCollider");
			Assert.False(drawer.activeSelf);
			Do("swipe Bar");
			Assert.True(drawer.activeSelf);
		}
	}
}
