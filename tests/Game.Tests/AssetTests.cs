using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AssetTests
	{
		// J5: a bundle is downloaded once; a second load of the same name is answered from the loaded AssetData at once;
		// the AssetData lives until its last reference is released, and a load after that asks again.
		[Fact]
		public void BundleLoadsOnceIsSharedAndReleasedWithItsLastReference()
		{
			World.Login();
			AssetCtrl assets = AssetCtrl.Instance;
			NetworkCtrl net = NetworkCtrl.Instance;
			List<AssetData> got = new List<AssetData>();
			// Each callback removes itself from callbackSuccess, so a later load does not add to
			// got again. They start as null so each lambda can name itself.
			AssetData.requestDelegat first = null, second = null;
			first = a => { a.callbackSuccess -= first; got.Add(a); };
			second = a => { a.callbackSuccess -= second; got.Add(a); };

			assets.loadAssetBundle(first, "card_1001", true, true);
			// The first load of the name sends exactly one request.
			Assert.Single(net.mRequestList);
			Assert.True(assets.isLoadingAsset());
			World.Until(() => got.Count == 1);
			AssetData data = got[0];
			Assert.True(data.isLoaded);
			Assert.True(assets.isAssetCache("card_1001"));

			assets.loadAssetBundle(second, "card_1001", true, true);
			// The second load of the same name sends nothing and answers at once with the same
			// AssetData.
			Assert.Empty(net.mRequestList);
			Assert.Equal(2, got.Count);
			Assert.Same(data, got[1]);
			Assert.Equal(2, data.referenceCount);

			assets.unloadAssetBundle(data);
			// Two frames let the release take effect; one of two references is gone, so the data
			// still lives.
			PlayerLoop.RunUntil(() => false, 2);
			Assert.True(data);
			// Releasing by name drops the last reference.
			assets.unloadAssetBundle("card_1001");
			PlayerLoop.RunUntil(() => false, 2);
			Assert.False(data);

			// first removed itself on its first success, so adding it again calls it only for this
			// load.
			assets.loadAssetBundle(first, "card_1001", true, true);
			Assert.Single(net.mRequestList);
			World.Until(() => got.Count == 3);
			Assert.NotSame(data, got[2]);
		}

		// AssetImage: the bundle's picture becomes its sprite's one-sprite atlas; destroying the image ends its reference.
		[Fact]
		public void AssetImagePutsThePictureOnItsSpriteAndReleasesItWhenDestroyed()
		{
			World.Login();
			GameObject parent = new GameObject("panel");
			GameObject thumb = new GameObject("sprite_thumb");
			thumb.transform.parent = parent.transform;
			UISprite sprite = thumb.AddComponent<UISprite>();

			AssetImage image = AssetImage.attachAndLoad(thumb, "card_1002");
			World.Until(() => image.isFinish);
			AssetData data = image.assetData;
			Texture picture = (Texture)data.mainAssetObject;
			Assert.Same(picture, sprite.atlas.spriteMaterial.mainTexture);
			Assert.Equal(picture.name, sprite.spriteName);
			// The image holds the only reference, so destroying its GameObject releases the
			// bundle.
			Assert.Equal(1, data.referenceCount);

			Object.Destroy(thumb);
			PlayerLoop.RunUntil(() => false, 2);
			Assert.False(data);
		}
	}
}
