/*
 * Header frame with an extra sort button. Awake finds the child named bt_com_sort, and the
 * sort-button properties proxy its CtrlObject. init runs the frame setup, then enables the sort
 * button and points it at receiver. setSpriteBtSort shows the icon for the chosen SortDialog sort
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeaderSort : HeaderFrame
{
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderSort";

	/// <summary>
	/// Serves both as the child object's name searched in Awake and as the string value the button
	/// carries to receiver.
	/// </summary>
	public const string EVENT_BT_SORT = "bt_com_sort";

	/// <summary>
	/// Maps each sort type to its button sprite type. A sort type without an entry throws
	/// KeyNotFoundException in setSpriteBtSort.
	/// </summary>
	readonly Dictionary<SortDialog.SORT_TYPE, HeaderButton.BUTTON_TYPE> SORT_TYPE_TO_BUTTON_TYPE_TBL = new Dictionary<SortDialog.SORT_TYPE, HeaderButton.BUTTON_TYPE>() {
		{ SortDialog.SORT_TYPE.FAVORITE,		HeaderButton.BUTTON_TYPE.FAVORITE		},
		{ SortDialog.SORT_TYPE.TYPE_LOW,		HeaderButton.BUTTON_TYPE.TYPE			},
		{ SortDialog.SORT_TYPE.ATTACK_HIGH,		HeaderButton.BUTTON_TYPE.ATTACK_ORDER	},
		{ SortDialog.SORT_TYPE.RARITY_HIGH,		HeaderButton.BUTTON_TYPE.RARE_ORDER		},
		{ SortDialog.SORT_TYPE.CARD_LEVEL_HIGH,	HeaderButton.BUTTON_TYPE.LEVEL_ORDER	},
		{ SortDialog.SORT_TYPE.COST_HIGH,		HeaderButton.BUTTON_TYPE.COST_ORDER		},
		{ SortDialog.SORT_TYPE.SCHOOL_HIGH,		HeaderButton.BUTTON_TYPE.SCHOOL_ORDER	},
		{ SortDialog.SORT_TYPE.ALL_PARAM_HIGH,	HeaderButton.BUTTON_TYPE.ALL_TYPES		},
		{ SortDialog.SORT_TYPE.ALLROUNDER_HIGH,	HeaderButton.BUTTON_TYPE.ALLROUNDER		},
		{ SortDialog.SORT_TYPE.CLIMBER_HIGH,	HeaderButton.BUTTON_TYPE.CLIMBER		},
		{ SortDialog.SORT_TYPE.SPRINTER_HIGH,	HeaderButton.BUTTON_TYPE.SPRINTER		},
	};
	
	private GameObject mSortButtonObject;
	
	public string sortButtonFunctionName {
		get {
			return mSortButtonObject.GetComponent<CtrlObject>().functionName;
		}
		set {
			mSortButtonObject.GetComponent<CtrlObject>().functionName = value;
		}
	}
	
	public string sortButtonStrValue {
		get {
			return mSortButtonObject.GetComponent<CtrlObject>().strVal;
		}
		set {
			mSortButtonObject.GetComponent<CtrlObject>().strVal = value;
		}
	}
	
	public int sortButtonIntValue {
		get {
			return mSortButtonObject.GetComponent<CtrlObject>().intVal;
		}
		set {
			mSortButtonObject.GetComponent<CtrlObject>().intVal = value;
		}
	}
	
	protected override void Awake() {
		
		base.Awake();
		
		// 共通UIヘッダボタン
		mSortButtonObject			= Util.findChildRecursion( transform, EVENT_BT_SORT );
		
	}

	public override void init(CommonUiHeaderCtrl.CAPTION_TYPE caption_type) {
		base.init(caption_type);
		
		// 共通UIヘッダボタン
		setEnableBtSort(true);
		// The sort button is enabled again on every init, because a setEnableBtSort(false) call
		// stays in effect while the same window is reused.
		sortButtonFunctionName				= "receiver";
		sortButtonStrValue                  = EVENT_BT_SORT;
	}

	public void setSpriteBtSort(SortDialog.SORT_TYPE sort_type) {
		var button = this.mSortButtonObject.GetComponent<HeaderButton>();
		button.setButtonType( SORT_TYPE_TO_BUTTON_TYPE_TBL[sort_type] );
	}

	public void setEnableBtSort(bool is_enable) {
		// Unlike the back button, which is deactivated, the sort button stays visible and only
		// stops accepting input.
		this.mSortButtonObject.GetComponent<UIButton>().isEnabled = is_enable;
	}

}
