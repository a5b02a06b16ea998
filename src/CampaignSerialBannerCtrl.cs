/*
 * A banner row whose init loads the given banner file into its sprite_banner sprite through
 * AssetImage at medium size.
 */
using UnityEngine;

public class CampaignSerialBannerCtrl : WidgetCollectionCtrl
{
	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/CampaignSerialBanner";
	public CampaignSerialBannerCtrl()
	{
	}
	
	public void init( string banner_file )
	{
		AssetImage.attachAndLoad( getSprite( "sprite_banner" ).gameObject, banner_file, AssetImage.LOAD_ANIME_SIZE.M_SIZE );
	}
}
