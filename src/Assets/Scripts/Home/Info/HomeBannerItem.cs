using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list-view row for one home banner. update copies a Banner's id into banner_id and its text
/// into the "message" label. thumbObj finds the child named Thumb on first use and caches it.
/// createAtlas gives Thumb a new UIAtlas built from the given sprites and a fresh material.
/// </summary>
public class HomeBannerItem : ListViewBaseItem {
	public const string BANNER_ITEM_NAME="banner_item";

    public int banner_id { get; private set; }
    public string message {
        get {
            return getLabel("message").text;
        }

        set {
            setLabel("message", value);
        }
    }
    // 項目ごとのバナー画像格納場所
	private GameObject m_thumbObj;
	
	public GameObject thumbObj {
		get {
			if( m_thumbObj == null ) {
			m_thumbObj = Util.findChildRecursion( this.gameObject.transform, "Thumb" ); }
			return m_thumbObj;
		}
	}

    public void update(Banner _banner) {
        bind(_banner);
    }

    void bind(Banner banner) {
        this.banner_id = banner.banner_id;
        this.message = banner.text;
    }

    protected void createAtlas(List<UIAtlas.Sprite> sprite_list) {
        UIAtlas atlas = null;
        Material atlas_mtr = null;
        Shader shader = Resources.Load("Shaders/Unlit - Transparent Colored") as Shader;
        atlas_mtr = new Material(shader);
		
        atlas = thumbObj.GetComponent<UIAtlas>();
        // An atlas left from an earlier call is destroyed first, so Thumb holds one UIAtlas at a
        // time.
        if (atlas) {
            NGUITools.Destroy(atlas);
            atlas = null;
        }
		
        atlas = thumbObj.AddComponent<UIAtlas>();
        atlas.spriteMaterial = atlas_mtr;
        atlas.spriteList = sprite_list;
    }
}
