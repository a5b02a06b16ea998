/*
 * Fills one supporter row of a race-select list from a PlayerSupport record. Most values go into
 * named labels through the base item's setLabel helpers and are read back from those labels, while
 * racer type swaps two sprites and stamina lights a row of gauge slots. Awake must run before
 * update, because it finds the icon and friend-mark objects and sets the gauge count.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceSelectFriendItem : ListViewBaseItem
{
	private GameObject			mIconObj;
	private UISprite			mFriendIcon;
	/// <summary>
	/// Number of gauge slots setStamina walks; it stays 0 until Awake sets it, so setStamina does
	/// nothing before then.
	/// </summary>
	private int					mStaminaMax = 0;
    /// <summary>
    /// Suffix shared by the "type_" and "typeinfo_" sprite names; a racer type missing here makes
    /// setRacerType throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<MstItemCard.RACER_TYPE, string> RACER_TYPE_SPRITE_SUFFIX = new Dictionary<MstItemCard.RACER_TYPE, string> {
        { MstItemCard.RACER_TYPE.SPRINTER, "sprinter" },
        { MstItemCard.RACER_TYPE.CLIMBER, "climber" },
        { MstItemCard.RACER_TYPE.ALLROUNDER, "allrounder" }
    };

	public string user_id { get; private set; }
	public string player_name
	{
		get { return getLabelStr("player_name"); }
		private set { setLabel("player_name", value); }
	}
	public int level
	{
        get { return getLabelInt("level"); }
		private set { setLabel("level", value); }
	}
	public int card_level
	{
		get { return getLabelInt("card_level"); }
		private set { setLabel("card_level", value); }
	}
	public int attack
	{
		get { return getLabelInt("attack"); }
		private set { setLabel("attack", value); }
	}
	public int get_friend_point
	{
		get { return getLabelInt("get_friend_point"); }
		private set { setLabel("get_friend_point", value); }
	}

	public bool isFriend
	{
		// Reads false and ignores writes when no friendIcon sprite was found under Overlay.
		get { return mFriendIcon != null ? mFriendIcon.enabled : false; }
		private set { if (mFriendIcon != null) { mFriendIcon.enabled = value; } }
	}

	protected override void Awake()
	{
		base.Awake();
		mIconObj = Util.findChildRecursion(gameObject.transform, "Icon");
		
		GameObject OverlayObj = Util.findChildRecursion(gameObject.transform, "Overlay");
		if (OverlayObj != null) {
			GameObject childObj = Util.findChildRecursion(OverlayObj.transform, "friendIcon");
			if (childObj != null)
			{
				mFriendIcon = childObj.GetComponent<UISprite>();
			}
		}
		mStaminaMax = 10;
	}

    public void update(
		PlayerSupport suppoter,
		MstItemCard.RACER_TYPE racer_type,
		int stamina,
		bool is_friend
		)
    {
		this.user_id = suppoter.user_id;
		this.player_name = suppoter.player_name;
		this.level = suppoter.level;
		this.get_friend_point = suppoter.add_friend_point;
		this.card_level = suppoter.ace_card.level;
		this.attack = suppoter.ace_card.attack;
		this.setRacerType(racer_type);
		this.setStamina(stamina);
		this.isFriend = is_friend;
    }

	public void	setIcon(string filename)
	{
		AssetImage.attachAndLoad(mIconObj, filename, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
	}

    public void setRacerType(MstItemCard.RACER_TYPE type)
    {
        // SPRINTER gives "type_sprinter" and "typeinfo_sprinter".
        string type_sprite_name = string.Format("type_{0}", RACER_TYPE_SPRITE_SUFFIX[type]);
        string typeinfo_sprite_name = string.Format("typeinfo_{0}", RACER_TYPE_SPRITE_SUFFIX[type]);

        changeSprite("type", type_sprite_name, false);
        changeSprite("typeinfo", typeinfo_sprite_name, false);
    }

	public void	setStamina(int stamina)
	{
		// Slot i is on when i < stamina: stamina 3 turns slots 0–2 on and 3–9 off, 10 or more
		// turns all ten on, and 0 or less turns all off. The "gauge" and "gauge_off" sprites at
		// each index get the same flag.
		for (int i = 0; i < mStaminaMax; i++)
		{
			string spName = string.Format("gauge{0}", i);
			changeSpriteEnable(spName, i < stamina);
			string spOffName = string.Format("gauge_off{0}", i);
			changeSpriteEnable(spOffName, i < stamina);
		}
	}
}
