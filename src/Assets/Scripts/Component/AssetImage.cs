/*
 * Shows a texture on a GameObject's NGUI UISprite by building a one-sprite UIAtlas for it on that
 * same object. attachAndLoad first calls release, places a loading animation next to the target
 * and asks AssetCtrl for an asset bundle. When the bundle arrives, requestAssetBundleSuccess
 * removes the animation, keeps the AssetData and hands the bundle's main asset to attach. release
 * reverses this: it destroys the animation, clears texture references on the material and atlas,
 * and gives the bundle back to AssetCtrl. Loading animation prefabs are kept in a static cache
 * shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetImage : MonoBehaviour
{
	public enum LOAD_ANIME_SIZE
	{
		S_SIZE,
		M_SIZE,
	}
	/// <summary>
	/// Maps each loading size to a prefab name under Prefabs/System/Effect, which
	/// getLoadAnimePrefab uses to build the resource path.
	/// </summary>
	public static readonly Dictionary<LOAD_ANIME_SIZE, string> LOAD_ANIME_SIZE_PREFAB_NAME = new Dictionary<LOAD_ANIME_SIZE, string>{{LOAD_ANIME_SIZE.S_SIZE,"LoadingAnimeSsize"},{LOAD_ANIME_SIZE.M_SIZE,"LoadingAnimeMsize"}};

	/// <summary>
	/// NGUIのスプライトの関係でピクセル単位にするかどうか
	/// </summary>
	public bool	useMakePixelPerfect = false;

	/// <summary>
	/// Created only when attach finds it null, then reused by later attach calls on the same
	/// object; release clears its texture but keeps the material.
	/// </summary>
	public Material		material	= null;
	/// <summary>
	/// Assigned only by the bundle callback; release passes it to AssetCtrl.unloadAssetBundle and
	/// then drops it.
	/// </summary>
	public AssetData	assetData	= null;

	/// <summary>
	/// Instance of the loading prefab, parented to the target's parent rather than the target, so
	/// it is destroyed separately in release and in the callback.
	/// </summary>
	private GameObject mLoadingAnimeObject;

	/// <summary>
	/// Static, so a prefab loaded once for a size is returned to every AssetImage for the rest of
	/// the run.
	/// </summary>
	private static Dictionary<LOAD_ANIME_SIZE, GameObject> mLoadAnimePrefabCache = new Dictionary<LOAD_ANIME_SIZE, GameObject>();
	//---------------------------------------------------------------------
	// property
	//---------------------------------------------------------------------
	public bool isFinish
	{
		// Set to true at the end of attach, even when the texture is null, and reset to false by
		// release.
		get; private set;
	}

	//---------------------------------------------------------------------
	// public
	//---------------------------------------------------------------------
	void OnDestroy()
	{
		// Destroying the component also unloads its bundle and drops texture references through
		// release.
		this.release ();
	}

	//----------------------------------------------------
	public void release()
	{
		
		// The Unity object test also treats an already destroyed object as false, so a second
		// release skips this step.
		if (this.mLoadingAnimeObject)
		{
			NGUITools.Destroy(this.mLoadingAnimeObject);
			this.mLoadingAnimeObject = null;
		}
		//メモリリーク防止
		if (this.material)
		{
			this.material.mainTexture = null;
		}		
		// The atlas that attach adds uses the same material, but its spriteMaterial is cleared as
		// well in case another material was assigned to it.
		UIAtlas uia = this.gameObject.GetComponent<UIAtlas>();
		if (uia && uia.spriteMaterial)
		{
			uia.spriteMaterial.mainTexture = null;
		}
		if (assetData)
		{
			// When the AssetCtrl singleton is gone, the bundle is not unloaded and only the local
			// reference is dropped.
			if (SingletonMonoBehaviour<AssetCtrl>.Instance)
			{
				SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle(this.assetData);
			}
			this.assetData = null;
		}
		this.isFinish = false;
	}	
	//----------------------------------------------------
	public static AssetImage attach(GameObject target, Texture texture)
	{
		// Reuses the AssetImage already on the target or adds one, so repeated calls keep one
		// material and one state per object.
		AssetImage assetImage = AssetImage.getAssetImage(target);
		// A null texture skips all UI setup; the method still marks the image finished and returns
		// it.
		if (texture)
		{
			if (!assetImage.material)
			{
				// The shader is loaded from Resources only when a new material is needed.
				Shader shader		= Resources.Load("Shaders/Unlit - Transparent Colored") as Shader;
				assetImage.material	= new Material(shader);
			}
			assetImage.material.mainTexture	= texture;
			
			//UIに設定する
			//Atlasゲームオブジェクトに情報突っ込んで…
			UIAtlas uiAtlas = target.GetComponent<UIAtlas>();
			// Any existing atlas is destroyed and a fresh one added, so the atlas always lists
			// only the current texture.
			if (uiAtlas)
			{
				NGUITools.Destroy(uiAtlas);
				uiAtlas = null; // 参照を捨てないと UIAtlasを付け直した時にNullなUIAtlasのインスタンスにアクセスしようとして死ぬ…
			}
			uiAtlas				= target.AddComponent<UIAtlas>();
			uiAtlas.spriteMaterial		= assetImage.material;
			
			// The single sprite's rectangles are converted to pixel coordinates using the
			// texture's width and height.
			UIAtlas.Sprite sprite		= new UIAtlas.Sprite();
			sprite.name					= texture.name;
			sprite.outer				= NGUIMath.ConvertToPixels(sprite.outer, texture.width, texture.height, true);
			sprite.inner				= NGUIMath.ConvertToPixels(sprite.inner, texture.width, texture.height, true);
			
			uiAtlas.spriteList			= new List<UIAtlas.Sprite>();
			uiAtlas.spriteList.Add(sprite);
			
			// The target must already carry a UISprite; this code does not add one.
			UISprite uiSprite = target.GetComponent<UISprite>();
			uiSprite.atlas				= uiAtlas;
			// The sprite name matches the texture name, which is the only entry in the new atlas.
			uiSprite.spriteName			= texture.name;
			
			// When the flag is set in the Inspector, the widget is resized to the sprite's pixel
			// size.
			if (assetImage.useMakePixelPerfect) {
				uiSprite.MakePixelPerfect();
			}
		}
		assetImage.isFinish	= true;
		
		return assetImage;
	}
	//----------------------------------------------------
	public static AssetImage attachAndLoad( GameObject target, string asset_name, LOAD_ANIME_SIZE anime_size = LOAD_ANIME_SIZE.S_SIZE )
	{
		AssetImage assetImage = AssetImage.getAssetImage(target);
		// Unloads any previous bundle and destroys any previous animation before a new request
		// starts.
		assetImage.release();

		// ロード中アニメをつけてあげる
		GameObject prefab = AssetImage.getLoadAnimePrefab( anime_size );
		// The target needs a parent, because the animation is added as the target's sibling. It is
		// placed at the target's local position moved by -10 on z.
		assetImage.mLoadingAnimeObject = NGUITools.AddChild(target.transform.parent.gameObject, prefab );
		assetImage.mLoadingAnimeObject.name = prefab.name;
		assetImage.mLoadingAnimeObject.transform.localPosition = target.transform.localPosition + new Vector3( 0, 0,-10);
		// The request returns at once. The texture arrives later through
		// requestAssetBundleSuccess, and isFinish stays false until then.
		SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle(new AssetData.requestDelegat(assetImage.requestAssetBundleSuccess), asset_name, true, true);
		return assetImage;
	}
	//---------------------------------------------------------------------
	// static
	//---------------------------------------------------------------------
	public static AssetImage getAssetImage(GameObject target)
	{
		AssetImage assetImage = target.GetComponent<AssetImage>();
		if (!assetImage) assetImage = target.AddComponent<AssetImage>();
		
		return assetImage;
	}
	//---------------------------------------------------------------------
	// private
	//---------------------------------------------------------------------
	// ロードアニメのプレハブはキャッシュしておく
	private static GameObject getLoadAnimePrefab( LOAD_ANIME_SIZE anime_size )
	{
		if( AssetImage.mLoadAnimePrefabCache.ContainsKey(anime_size) )
		{
			return AssetImage.mLoadAnimePrefabCache[anime_size];
		}

		// For S_SIZE this builds "Prefabs/System/Effect/LoadingAnimeSsize".
		string prefab_file_path = string.Format("Prefabs/System/Effect/{0}",AssetImage.LOAD_ANIME_SIZE_PREFAB_NAME[anime_size]);
		GameObject load_anime 
			= Resources.Load( prefab_file_path ) as GameObject;
		AssetImage.mLoadAnimePrefabCache.Add(anime_size,load_anime);
		return load_anime;
	}

	//---------------------------------------------------------------------
	// event
	//---------------------------------------------------------------------
	/// <summary>
	/// アセットバンドルが落ちてきた時のAssetImageclass側の処理
	/// </summary>
	/// <param name="asset_data"></param>
	private void requestAssetBundleSuccess(AssetData asset_data)
	{
		// Removes this handler from the AssetData's success callback so a later notification on
		// the same data does not run it again.
		asset_data.callbackSuccess -= this.requestAssetBundleSuccess;

		this.assetData = asset_data;

		if( this.mLoadingAnimeObject )
		{
			NGUITools.Destroy( this.mLoadingAnimeObject );
			this.mLoadingAnimeObject = null;
		}
		
		// If the main asset is not a Texture, the cast gives null, and attach only marks the image
		// finished.
		AssetImage.attach( this.gameObject, asset_data.mainAssetObject as Texture );
	}
}
