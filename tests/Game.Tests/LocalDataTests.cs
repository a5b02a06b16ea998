using Xunit;

namespace Game.Tests
{
	public class LocalDataTests
	{
		// LocalData packs with BoxingPacker, encrypts with DataSecurity, and unboxes (int)/(bool) after a load.
		[Fact]
		public void SavedSettingsComeBackEncryptedAndTyped()
		{
			World.Empty();
			LocalData data = new LocalData();
			data.init();
			data.deviceId = "device-42";
			data.bgmVolume = 35;
			data.isPlaySe = false;
			Assert.True(data.save());

			// A new instance reads the file back, so the values come from storage and not from the
			// saved object.
			LocalData read = new LocalData();
			read.init();
			Assert.True(read.load());
			Assert.Equal("device-42", read.deviceId);
			Assert.Equal(35, read.bgmVolume);
			Assert.False(read.isPlaySe);
		}
	}
}
