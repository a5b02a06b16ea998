/*
 * Tutorial race-select header that refreshes its player info panel in Start. CommonUiHeaderCtrl's
 * init(caption_type) call reaches HeaderFrame's init, not this parameterless one.
 */
using UnityEngine;

public class HeaderRaceSelectTutorial : HeaderFrame
{
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderRaceSelectTutorial";

	private HeaderPlayerInfoPanelCtrl mHeaderPlayerInfoPanelCtrl;

	protected override void Awake() {
	
		base.Awake();
	
		this.mHeaderPlayerInfoPanelCtrl = base.gameObject.GetComponentInChildren<HeaderPlayerInfoPanelCtrl>();
	}

	private void Start() {

		init();

	}

	public void init() {

		this.mHeaderPlayerInfoPanelCtrl.init();

	}
}
