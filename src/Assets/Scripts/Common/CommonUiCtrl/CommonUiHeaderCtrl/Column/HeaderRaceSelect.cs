/*
 * Race-select header: a HeaderFrame whose left and right buttons switch between race categories.
 * Awake finds both buttons by name, along with the player info panel. setRaceType picks the two
 * other categories from the current race type, then refreshes the panel.
 */
using UnityEngine;

public class HeaderRaceSelect : HeaderFrame
{
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderRaceSelect";
	public const string HEADER_LEFT_BT_NAME		= "bt_com_race_left";
	public const string HEADER_RIGHT_BT_NAME	= "bt_com_race_right";

	private GameObject mBtLeftObj;
	private GameObject mBtRightObj;

	private HeaderPlayerInfoPanelCtrl mHeaderPlayerInfoPanelCtrl;

	protected override void Awake() {
	
		base.Awake();

		this.mBtLeftObj = Util.findChildRecursion( base.gameObject.transform, HEADER_LEFT_BT_NAME );
		this.mBtRightObj = Util.findChildRecursion( base.gameObject.transform, HEADER_RIGHT_BT_NAME );
		this.mHeaderPlayerInfoPanelCtrl = base.gameObject.GetComponentInChildren<HeaderPlayerInfoPanelCtrl>();

	}

	public void setRaceType( MstRace.RACE_TYPE race_type, WEEK_TYPE week_type ) {

		HeaderButton leftButton = mBtLeftObj.GetComponent<HeaderButton>();
		HeaderButton rightButton = mBtRightObj.GetComponent<HeaderButton>();

		switch( race_type ) {

		case MstRace.RACE_TYPE.NOMAL:
			// The seven day types run consecutively from SUNDAY_RACE, so the week_type integer is
			// added as an offset. For example, 3 gives WEDNESDAY_RACE.
			leftButton.setButtonType( (HeaderButton.BUTTON_TYPE)( (int)HeaderButton.BUTTON_TYPE.SUNDAY_RACE + (int)week_type ) );
			rightButton.setButtonType( HeaderButton.BUTTON_TYPE.EVENT_RACE );
			break;

		case MstRace.RACE_TYPE.WEEK:
			leftButton.setButtonType( HeaderButton.BUTTON_TYPE.MAIN_RACE );
			rightButton.setButtonType( HeaderButton.BUTTON_TYPE.EVENT_RACE );
			break;

		case MstRace.RACE_TYPE.EVENT:
			leftButton.setButtonType( HeaderButton.BUTTON_TYPE.MAIN_RACE );
			rightButton.setButtonType( (HeaderButton.BUTTON_TYPE)( (int)HeaderButton.BUTTON_TYPE.SUNDAY_RACE + (int)week_type ) );
			break;

		}

		// Runs for every race type, including ones not matched above, which leave both buttons as
		// they were.
		this.mHeaderPlayerInfoPanelCtrl.init();

	}
	
}
