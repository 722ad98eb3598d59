/*
 * Checks settings, the rate popup, purchases, back keys and contact links through the GUI. A
 * loopback server set as HttpClient's default proxy answers the connection check with 200 or 502
 * by the static online flag, so tests switch connectivity without a network.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GoTMap.Tests
{
	public class SettingsTests : TestScene
	{
		private static readonly Color darkGrey = new Color(0.1f, 0.1f, 0.1f, 1f);

		/// <summary>A local proxy for the connection check: it answers 200 when online, else 502 as when the internet is out of reach.</summary>
		private static readonly TcpListener proxy = StartProxy();
		private static bool online;

		private static TcpListener StartProxy()
		{
			// Port 0 lets the system choose a free port, read back for the proxy address.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
			// One connection at a time, for the life of the process: read at least one byte,
			// ignore the request, answer with an empty body, then close.
			Task.Run(async () =>
			{
				while (true)
				{
					using (TcpClient client = await listener.AcceptTcpClientAsync())
					{
						NetworkStream stream = client.GetStream();
						await stream.ReadAtLeastAsync(new byte[4096], 1, false);
						byte[] answer = Encoding.ASCII.GetBytes((online ? "HTTP/1.1 200 OK" : "HTTP/1.1 502 Bad Gateway") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						await stream.WriteAsync(answer, 0, answer.Length);
					}
				}
			});
			return listener;
		}

		[Fact]
		public void J16_VolumeTransitionsAndDarkModeAreSavedAndRestored()
		{
			Start();
			Do("click ScreenView.Transition Settings");
			Do("set Volume 15");
			// Slider value 15 gives audio volume 0.5; StartTests checks the reverse.
			Assert.Equal(0.5f, Example.Scene.Get<AudioSource>(scene.gui, "audioSource").volume);
			// Transitions on means a transition time of 0.7, off means 0.
			Do("set Transitions off");
			Assert.Equal(0f, scene.gui.transTime);
			Do("set Transitions on");
			Assert.Equal(0.7f, scene.gui.transTime);
			Do("set Transitions off");
			// Dark mode recolors panel images, texts, icons, MaterialUI lines and map label
			// images.
			Do("set DarkMode on");
			Assert.Equal(darkGrey, scene.gui.darkModeImage[0].color);
			Assert.Equal(Color.white, scene.gui.darkModeText[0].color);
			Assert.Equal(new Color(1, 1, 1, 0.5f), scene.gui.darkModeIcons[0].color);
			Assert.Equal(new Color(1, 1, 1, 0.5f), scene.gui.darkModeMUI[0].lineImage.color);
			Assert.Equal(darkGrey, Field("areaParent").transform.GetChild(0).GetChild(0).GetComponent<Image>().color);

			// A second Start restores volume, transition time, dark flag and both toggles from
			// settings.gal.
			Start();
			Assert.Equal((15f, 0f, true), (Example.Scene.Get<MaterialUI.MaterialSlider>(scene.gui, "volumeSlider").slider.value, scene.gui.transTime, scene.gui.dark));
			Assert.Equal(darkGrey, scene.gui.darkModeImage[0].color);
			Assert.Equal(darkGrey, Field("settlementParent").transform.GetChild(0).GetChild(0).GetComponent<Image>().color);
			Assert.Equal((false, true), (Example.Scene.Get<Toggle>(scene.gui, "switchToggle").isOn, Example.Scene.Get<Toggle>(scene.gui, "darkToggle").isOn));
			Do("click ScreenView.Transition Settings");
			Do("set DarkMode off");
			Assert.Equal(Color.white, scene.gui.darkModeImage[0].color);
		}

		[Fact]
		public void J17_RatePopupAfterAMinuteUnlessPutOffAndStoreLinks()
		{
			Start();
			Do("click goToEpisode 1");
			// With Start's second, 57 seconds leave the popup hidden and two more show it.
			Do("wait 57");
			Assert.False(Field("ratePopup").activeSelf);
			Do("wait 2");
			Assert.True(Field("ratePopup").activeSelf);
			Do("press Rate");
			Do("press PRO");
			// Later hides it and saves ratelater 4; each store press prints one open URL line.
			Do("press Later");
			Assert.False(Field("ratePopup").activeSelf);
			Assert.Equal(4, ES2.Load<int>("settings.gal?tag=ratelater"));
			Assert.Equal(new[] { "open URL: market://details?id=com.example.gotmap", "open URL: market://details?id=com.example.gotmappro" }, Engine.Printed.Where(l => l.StartsWith("open URL")));

			// Of the next 61-second starts, the first two stay quiet and the third shows the
			// popup; a fresh settings file holding only a rating keeps it hidden.
			Start(61);
			Start(61);
			Assert.False(Field("ratePopup").activeSelf);
			Start(61);
			Assert.True(Field("ratePopup").activeSelf);
			System.IO.File.Delete(System.IO.Path.Combine(Application.persistentDataPath, "settings.gal"));
			ES2.Save(1, "settings.gal?tag=rating");
			Start(61);
			Assert.False(Field("ratePopup").activeSelf);
		}

		[Fact]
		public void J18_PurchasesNeedAConnectionBillingAnswersUnpaidAndABoughtIdTurnsAdsOff()
		{
			Start();
			// Offline, purchase and restore each stop at a connection toast.
			online = false;
			Do("click purchaseItem adfr");
			Do("click restorePurchase");
			Assert.Contains("toast: An internet connection is necessary to purchase the item.", Engine.Printed);
			Assert.Contains("toast: An internet connection is necessary to restore purchased items.", Engine.Printed);
			online = true;
			// Online, billing finds nothing: adfr stays unsaved and stopping an episode logs a
			// failed interstitial.
			Do("click purchaseItem adfr");
			Do("click restorePurchase");
			Assert.False(ES2.Exists("settings.gal?tag=adfr"));
			Assert.Contains("toast: No products have been found for this account.", Engine.Printed);
			Do("click goToEpisode 1");
			Do("click clickStopButton");
			Assert.Contains("log: Interstitial failed to load", Engine.Printed);

			// A simulated purchase saves t under adfr, and the restart then prints no interstitial
			// failure.
			UM_InAppPurchaseManager.Client.SimulatePurchase("adfr");
			Assert.Equal("t", ES2.Load<string>("settings.gal?tag=adfr"));
			Assert.Contains("toast: Product purchased successfully!", Engine.Printed);
			Start();
			Assert.DoesNotContain("log: Interstitial failed to load", Engine.Printed);
		}

		[Fact]
		public void J19_ExitBackKeysAndTheMapBehind()
		{
			Start();
			GameObject drawer = Example.Scene.Get<MaterialUI.MaterialNavDrawer>(scene.gui, "navDrawer").gameObject;
			Do("click ScreenView.Transition Characters");
			Do("press Edric Vane");
			// Escape closes the character detail, then returns to the main screen and opens the
			// drawer; Menu closes it.
			Do("key Escape");
			Assert.Equal((0, 1, false), (scene.singleScreenView.currentScreen, scene.screenView.currentScreen, drawer.activeSelf));
			Do("key Escape");
			Assert.Equal((0, true), (scene.screenView.currentScreen, drawer.activeSelf));
			Do("key Menu");
			Assert.False(drawer.activeSelf);

			Do("tap 860 320");
			scene.gui.swipePanel();
			// Escape collapses the expanded info panel before a second Escape closes it.
			Do("key Escape");
			Assert.Equal((false, 1), (scene.gui.panelDirection, scene.panelView.currentScreen));
			Do("key Escape");
			Assert.Equal(0, scene.panelView.currentScreen);

			scene.gui.HideMapBehind();
			Assert.False(scene.map.gameObject.activeSelf || Field("coll").activeSelf);
			// Escape also shows the map and collider that HideMapBehind hid.
			Do("key Escape");
			Assert.True(scene.map.gameObject.activeSelf && Field("coll").activeSelf);
			Do("click clickExitButton");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void J20_ContactLinksAndAnEscapedMailWithTheDevice()
		{
			Start();
			Do("click clickFacebookButton");
			Do("click clickTwitterButton");
			Do("click EmailUs");
			// Substring(10) drops the open URL prefix.
			string[] urls = Engine.Printed.Where(l => l.StartsWith("open URL: ")).Select(l => l.Substring(10)).ToArray();
			Assert.Equal(new[] { "fb://profile/exampleapps", "twitter://user?screen_name=exampleappsdev" }, urls.Take(2));
			Assert.StartsWith("mailto:support@appmaker.example?subject=Feedback%2FSuggestion&body=Please%20Enter%20your%20message%20here%0A", urls[2]);
			// UrlEncode writes spaces as plus, replaced here to match the mail's %20, and no plus
			// may remain.
			Assert.Contains("Model%3A%20" + WebUtility.UrlEncode(SystemInfo.deviceModel).Replace("+", "%20"), urls[2]);
			Assert.Contains("OS%3A%20" + WebUtility.UrlEncode(SystemInfo.operatingSystem).Replace("+", "%20"), urls[2]);
			Assert.DoesNotContain("+", urls[2]);
		}
	}
}
