using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		// J1: the start builds Splash; the game's own code goes on to the Title scene and its phase.
		[Fact]
		public void SplashGoesOnToTitle()
		{
			GameCtrl game = World.Boot();
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.IsType<TitleManager>(game.currentManager);
			Assert.IsType<TitlePhase>(game.currentManager.currentPhase);
			Assert.NotNull(SingletonMonoBehaviour<NetworkCtrl>.Instance);
		}
	}
}
