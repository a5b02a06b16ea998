using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		// J1: the start builds Splash; the game's own code goes on to Title, and from its tap TitlePhase's steps log the
		// kept device in, read the master data and the dialog table, load the player's data and go on to the next scene.
		[Fact]
		public void SplashGoesOnToTitleAndItsStepsToTheNextScene()
		{
			List<string> loaded = new List<string>();
			// Subscribed before the start and removed in the finally, so later tests' loads never
			// reach this list.
			Application.levelLoaded += loaded.Add;
			try { World.Login("seed-device-1"); }
			finally { Application.levelLoaded -= loaded.Add; }
			Assert.Equal(new[] { "Splash", "Title", "Home" }, loaded);
			// The seed device's player and card count.
			Assert.Equal("100000001", World.Data.player.user_id);
			Assert.Equal(10, World.Data.cardNum);
		}

		// A scene change asked for while a fade-in plays loads its scene once the fade has ended (open).
		[Fact]
		public void SceneChangeDuringAFadeInLoadsTheScene()
		{
			World.Login();
			FadeEffectCtrl.Instance.fadeClose();
			// Closing first gives the fade-in something to play from, so a fade-in is running when
			// the change is asked for.
			FadeEffectCtrl.Instance.fadeIn();
			Assert.True(FadeEffectCtrl.Instance.isFadeIn);
			List<string> loaded = new List<string>();
			Application.levelLoaded += loaded.Add;
			try
			{
				GameCtrl.Instance.changeScene(HomeManager.SCENE_NAME);
				World.Until(() => loaded.Contains(HomeManager.SCENE_NAME));
			}
			finally { Application.levelLoaded -= loaded.Add; }
		}
	}
}
