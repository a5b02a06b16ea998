/*
 * Shows one team deck in race select: its name, the ace and friend skills, and six icons. Awake
 * finds Icon1 to Icon6 under a TeamIcons child, and the icon setters map an index onto those
 * objects before loading an image.
 */
using UnityEngine;

public class RaceSelectTeamItem : ListViewBaseItem
{
	private const int FRIEND_ICON_IDX = 5;
	private GameObject		mTeamIconsObj;
	private GameObject		mIcon1Obj;
	private GameObject		mIcon2Obj;
	private GameObject		mIcon3Obj;
	private GameObject		mIcon4Obj;
	private GameObject		mIcon5Obj;
	private GameObject		mIcon6Obj;

	public int deck_idx { get; private set; }

	public string team_name
	{
		get { return getLabelStr("team_name"); }
		private set { setLabel("team_name", value); }
	}

	public string ace_skill_name
	{
		get { return getLabelStr("ace_skill_name"); }
		private set { setLabel("ace_skill_name", value); }
	}

	public string ace_skill_description {
		get { return getLabelStr("ace_skill_description"); }
		private set { setLabel("ace_skill_description", value); } 
	}

	public string friend_skill_name
	{
		get { return getLabelStr("friend_skill_name"); }
		private set { setLabel("friend_skill_name", value); }
	}

	public string friend_skill_description {
		get { return getLabelStr("friend_skill_description"); }
		private set { setLabel("friend_skill_description", value); } 
	}

	#region MonoBehaviour functions

	protected override void Awake ()
	{
		base.Awake();

		mTeamIconsObj = Util.findChildRecursion(gameObject.transform, "TeamIcons");
		// TeamIcons must exist, since its transform is used without a null check.
		mIcon1Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon1");
		mIcon2Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon2");
		mIcon3Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon3");
		mIcon4Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon4");
		mIcon5Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon5");
		mIcon6Obj = Util.findChildRecursion(mTeamIconsObj.transform, "Icon6");
	}
	
	#endregion

    public void update(int dix, string tname, 
		MstSkillAce ace_skill,
		MstSkillAce friend_ace_skill
		)
	{
		this.deck_idx = dix;
		this.team_name = tname;
		// A missing skill shows "-" for both its name and its description.
		this.ace_skill_name = ace_skill ? ace_skill.skill_name : "-";
		this.ace_skill_description = ace_skill ? ace_skill.getDescription() : "-";
		this.friend_skill_name =  friend_ace_skill ? friend_ace_skill.skill_name : "-";
		this.friend_skill_description = friend_ace_skill ? friend_ace_skill.getDescription() : "-";
	}

	public void	setTeamIcon(int deck_order, string filename)
	{
		this.setIcon(deck_order, filename);
	}

	public void setFriendIcon(string filename)
	{
		// The friend always uses the sixth icon, Icon6.
		this.setIcon(FRIEND_ICON_IDX, filename);
	}

	private void setIcon(int idx, string filename)
	{
		// Indexes 0–4 map to Icon1–Icon5 and FRIEND_ICON_IDX maps to Icon6. Any other index falls
		// back to Icon1.
		GameObject iconObj = mIcon1Obj;
		switch (idx)
		{
		case 0: iconObj = mIcon1Obj; break;
		case 1: iconObj = mIcon2Obj; break;
		case 2: iconObj = mIcon3Obj; break;
		case 3: iconObj = mIcon4Obj; break;
		case 4: iconObj = mIcon5Obj; break;
		case FRIEND_ICON_IDX: iconObj = mIcon6Obj; break;
		}
		AssetImage.attachAndLoad(iconObj, filename, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
	}
}
