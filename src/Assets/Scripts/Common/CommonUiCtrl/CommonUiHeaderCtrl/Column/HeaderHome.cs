/*
 * Home header holding the player name and player info panels. Awake finds both among its children,
 * and updateInfo reruns init on each to refresh what they show.
 */
using UnityEngine;

public class HeaderHome : BaseHeaderWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderHome";

	private HeaderPlayerNamePanelCtrl mHeaderPlayerNamePanelCtrl = null;
	private HeaderPlayerInfoPanelCtrl mHeaderPlayerInfoPanelCtrl = null;

	protected override void Awake() {
		base.Awake();
		
		this.mHeaderPlayerNamePanelCtrl = base.gameObject.GetComponentInChildren<HeaderPlayerNamePanelCtrl>();
		this.mHeaderPlayerInfoPanelCtrl = base.gameObject.GetComponentInChildren<HeaderPlayerInfoPanelCtrl>();
	}
	
	public void updateInfo() {
		this.mHeaderPlayerNamePanelCtrl.init();
		this.mHeaderPlayerInfoPanelCtrl.init();
	}

}
