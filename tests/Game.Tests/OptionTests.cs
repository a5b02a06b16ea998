using UnityEngine;
using Xunit;
using static Game.Tests.PrivateMembers;
using static Game.Tests.World;

namespace Game.Tests
{
	// J23 other menu: options (sound volumes kept in local data) and web pages.
	public class OptionTests
	{
		// J23: the option sliders' volumes are saved when OptionPhase exits; after a restart the new local data reads them into SoundCtrl.
		[Fact]
		public void OptionVolumesKeptAcrossRestart()
		{
			World.Login();
			OtherOptionPanelCtrl panel = Inactive<OtherOptionPanelCtrl>();
			// Slider values run from 0 to 1 and are kept as volumes out of 100: 0.45 becomes 45.
			Invoke(panel, "OnSliderChangeBgm", 0.45f);
			Invoke(panel, "OnSliderChangeSe", 0.7f);
			OptionPhase phase = Phase<OptionPhase>(runInitPhase: true);
			phase.StartCoroutine(phase.exitPhase());
			World.Until(() => phase.isFinishEntryAnime);

			World.Boot();
			// Both volumes are reset, so the 45 and 70 below can only come from the saved local
			// data.
			SoundCtrl.bgmVolume = 80;	// a new process starts from SoundCtrl's defaults
			SoundCtrl.seVolume = 80;
			Assert.True(DataFrameCtrl.Instance.loadLocalData());
			Assert.Equal(45, SoundCtrl.bgmVolume);
			Assert.Equal(70, SoundCtrl.seVolume);
		}

		// J23: OtherMenuPhase's help button (as HomeManager builds the phase) opens WebViewCtrl on the server's webto.php page
		// for the player.
		[Fact]
		public void HelpOpensWebtoPageOfServer()
		{
			World.Login();
			OtherMenuPhase phase = InHome<OtherMenuPhase>();
			World.Until(() => phase.isFinishEntryAnime);
			GameObject button = phase.transform.Find("bt_01_help").gameObject;
			phase.StartCoroutine(phase.receiver(button));

			WebViewObject view = WebViewCtrl.Instance.GetComponent<WebViewObject>();
			// The seeded player's id is in the url; the t= value changes every call, so only the
			// start is compared.
			Assert.StartsWith(World.Server.Url + "/php/webto.php?target=help&user_id=100000001&t=", view.url);
			Assert.True(view.visibility);
		}
	}
}
