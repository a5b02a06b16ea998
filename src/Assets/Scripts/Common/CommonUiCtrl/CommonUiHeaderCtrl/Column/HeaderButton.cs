/*
 * Changes the sprite on a header button to match a BUTTON_TYPE. A type set in the inspector is
 * applied in Awake. A type can also be set later through setButtonType, which records it and
 * writes the matching sprite name onto the UISprite of the button's tweenTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeaderButton : MonoBehaviour {

	public enum BUTTON_TYPE {

		NONE,

		CANCEL,
		CHECK,
		GREET,
		CONTACT_US,
		MAIN_RACE,
		EVENT_RACE,
		SUNDAY_RACE,
		MONDAY_RACE,
		TUESDAY_RACE,
		WEDNESDAY_RACE,
		THURSDAY_RACE,
		FRIDAY_RACE,
		SATURDAY_RACE,
		FAVORITE,
		TYPE,
		ATTACK_ORDER,
		RARE_ORDER,
		LEVEL_ORDER,
		COST_ORDER,
		SCHOOL_ORDER,
		ALL_TYPES,	// 総合値
		ALLROUNDER,
		CLIMBER,
		SPRINTER
	};

	/// <summary>
	/// Sprite name for each button type. NONE has no entry, so passing NONE to setButtonType throws
	/// KeyNotFoundException.
	/// </summary>
	readonly Dictionary<BUTTON_TYPE, string> BT_SPRITE_NAME = new Dictionary<BUTTON_TYPE, string>()
	{
		{	BUTTON_TYPE.CANCEL,			"but_head_friend_cancel"	},
		{	BUTTON_TYPE.CHECK,			"but_head_friend_check"		},
		{	BUTTON_TYPE.GREET,			"but_head_friend_greet"		},
		{	BUTTON_TYPE.CONTACT_US,		"but_head_inquiry"			},

		{	BUTTON_TYPE.MAIN_RACE,		"but_head_race_main"		},
		{	BUTTON_TYPE.EVENT_RACE,		"but_head_race_event"		},

		{	BUTTON_TYPE.SUNDAY_RACE,	"but_head_race_sun"			},
		{	BUTTON_TYPE.MONDAY_RACE,	"but_head_race_mon"			},
		{	BUTTON_TYPE.TUESDAY_RACE,	"but_head_race_tue"			},
		{	BUTTON_TYPE.WEDNESDAY_RACE, "but_head_race_wed"			},
		{	BUTTON_TYPE.THURSDAY_RACE,	"but_head_race_thu"			},
		{	BUTTON_TYPE.FRIDAY_RACE,	"but_head_race_fri"			},
		{	BUTTON_TYPE.SATURDAY_RACE,	"but_head_race_sat"			},

		{	BUTTON_TYPE.FAVORITE,		"but_head_sort_mark"		},
		{	BUTTON_TYPE.TYPE,			"but_head_sort_type"		},
		{	BUTTON_TYPE.ATTACK_ORDER,	"but_head_sort_atk"			},
		{	BUTTON_TYPE.RARE_ORDER,		"but_head_sort_rare"		},
		{	BUTTON_TYPE.LEVEL_ORDER,	"but_head_sort_lv"			},
		{	BUTTON_TYPE.COST_ORDER,		"but_head_sort_cost"		},
		{	BUTTON_TYPE.SCHOOL_ORDER,	"but_head_sort_school"		},
		{	BUTTON_TYPE.ALL_TYPES,		"but_head_sort_alll"		},	// 総合値
		{	BUTTON_TYPE.ALLROUNDER,		"but_head_sort_allrounder"	},
		{	BUTTON_TYPE.CLIMBER,		"but_head_sort_climber"		},
		{	BUTTON_TYPE.SPRINTER,		"but_head_sort_sprinter"	},

	};

	public BUTTON_TYPE buttonType;

	protected virtual void Awake()
	{
		// NONE means no type was chosen in the inspector, so the sprite already on the button is
		// left unchanged.
		if (this.buttonType != BUTTON_TYPE.NONE) {
			this.setButtonType (this.buttonType);
		}
	}

	public void setButtonType(BUTTON_TYPE button_type)
	{
		this.buttonType = button_type;

		UIButton button = this.gameObject.GetComponent<UIButton> ();
		// The sprite is looked up on the UIButton's tweenTarget rather than on this object. If
		// either component is missing, GetComponent returns null and this line throws.
		UISprite sprite = button.tweenTarget.GetComponent<UISprite> ();
		sprite.spriteName = BT_SPRITE_NAME [button_type];
	}
}
