/*
 * Checks MaterialUI helpers directly, with no scene.
 */
using MaterialUI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GoTMap.Tests
{
	public class MaterialUITests
	{
		[Fact]
		public void J22_IconDecoderDecodesEscapesAndGivesEmptyForNothing()
		{
			// Escapes decode in either hex case; empty or null gives empty.
			Assert.Equal("\uE85A icon \uE5CD", IconDecoder.Decode("\\uE85A icon \\ue5cd"));
			Assert.Equal("", IconDecoder.Decode(""));
			Assert.Equal("", IconDecoder.Decode(null));
		}

		[Fact]
		public void J22_ScreenDiagonalInInchesFromResolutionAndDpi()
		{
			// The 1200 by 1600 diagonal is 2000 pixels, 5 inches at 400 dpi; 300 by 400 at 100 dpi
			// also gives 5.
			Assert.Equal(5f, Utils.GetScreenDiagonal(new Vector2(1200, 1600), 400), 3);
			Screen.width = 300;
			Screen.height = 400;
			Screen.dpi = 100;
			Assert.Equal(5f, Utils.GetScreenDiagonal(), 3);
			// Screen is static, so its usual values are restored.
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.dpi = 440;
		}

		[Fact]
		public void J22_SetBoolValueIfTrueOnlyEverSetsTrue()
		{
			bool value = false;
			Utils.SetBoolValueIfTrue(ref value, false);
			Assert.False(value);
			Utils.SetBoolValueIfTrue(ref value, true);
			Assert.True(value);
			Utils.SetBoolValueIfTrue(ref value, false);
			Assert.True(value);
		}
	}
}
