using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SoundTests
	{
		// The AudioSource of a SoundCtrl track holding the clip (a sound bundle's clip is named without "sounds_").
		static AudioSource Source(string clip)
		{
			// Tracks without a clip are skipped. Returns null when no track holds the clip, and
			// Until takes that as not yet.
			return System.Array.Find(SoundCtrl.Instance.GetComponentsInChildren<AudioSource>(), a => a.clip && a.clip.name == clip);
		}

		// J26: the BGM that HomePhase's start plays by id (BGM02) has loaded its sound bundle through AssetCtrl and loops
		// through the BGM track; the volumes kept in local data (options) are applied when it loads; the BGM follows a volume
		// change, and stops.
		[Fact]
		public void BgmPlaysThroughItsTrackAtTheOptionVolumeAndStops()
		{
			World.Login();
			SoundCtrl sound = SoundCtrl.Instance;
			AudioSource source = Source("bgm02");
			Assert.Equal("bgm02", sound.getPlayBgmName());
			Assert.True(source.isPlaying && source.loop);
			DataFrameCtrl data = DataFrameCtrl.Instance;
			data.localData.bgmVolume = 35;
			data.localData.seVolume = 60;
			Assert.True(data.localData.save());
			Assert.True(data.loadLocalData());
			// Volumes are kept as 0 to 100 and applied as a fraction: 35 gives 0.35, compared to 3
			// decimal places.
			Assert.Equal(0.35f, source.volume, 3);

			SoundCtrl.bgmVolume = 80;
			// The static setter also changes the track that is already playing.
			Assert.Equal(0.8f, source.volume, 3);
			sound.stopBgm();
			Assert.False(source.isPlaying);
			Assert.Equal("", sound.getPlayBgmName());

			sound.playSe(SoundDefine.SOUND_ID.SE_01);
			World.Until(() => Source("se_01").isPlaying);
			Assert.False(Source("se_01").loop);
			// The 60 saved earlier applies to the SE: 0.6.
			Assert.Equal(0.6f, Source("se_01").volume, 3);
		}

		// A sound named by its master-data id (MstSound) loads the bundle the table names.
		[Fact]
		public void BgmByMasterDataIdLoadsTheBundleMstSoundNames()
		{
			World.Login();
			SoundCtrl sound = SoundCtrl.Instance;
			string bundle = DataFrameCtrl.Instance.mstSoundAll.getData(101).filename;
			int bgm = sound.playBgm(101, true);
			// The table's filename carries the "sounds_" prefix and the clip name does not, so the
			// prefix is added before comparing.
			World.Until(() => sound.isPlaySound(bgm) && "sounds_" + sound.getPlayBgmName() == bundle);
		}

		// The track number that playBgm returns still finds the BGM after an SE has added a track and the BGM was asked for.
		[Fact]
		public void BgmKeepsItsTrackNumber()
		{
			World.Login();
			SoundCtrl sound = SoundCtrl.Instance;
			int bgm = sound.playBgm(101, true);
			World.Until(() => sound.isPlaySound(bgm));
			sound.playSe(SoundDefine.SOUND_ID.SE_01);
			World.Until(() => Source("se_01").isPlaying);
			Assert.NotEqual("", sound.getPlayBgmName());
			// The SE's added track must not move the BGM's track number.
			Assert.True(sound.isPlaySound(bgm));
			sound.stopSound(bgm);
			Assert.Equal("", sound.getPlayBgmName());
		}
	}
}
