/*
 * Base data for a card. It binds level, exp, attack, stamina and assist skill level from a server
 * dictionary on top of ItemBase. It also resolves the card's item_id into master rows through the
 * DataFrameCtrl singleton: item, card, evolution, rebirth, ace skill, assist skill and character.
 * Each master getter starts from that table's empty record and looks up a row only when item_id is
 * above zero. Most get...Text methods follow one pattern: a card that is not owned shows question
 * marks, an owned card whose checked value is zero or less shows "-", and otherwise the real value
 * is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MsgPack;

/// <summary>
/// カードベース
/// </summary>
[System.Serializable]
public class CardBase : ItemBase
{
	#region クラス定数
	/// <summary>
	/// next_exp subtracts the current exp from this value.
	/// </summary>
	public const int EXP_MAX = 100;	// レベルアップ経験値最大値
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json_dic">カードjson</param>
	public CardBase(IDictionary json_dic) : base(json_dic)
	{
		// Runs after ItemBase has bound its own fields from the same dictionary.
		bind(json_dic);
	}

	public CardBase(CardBase card_base) : base(card_base)
	{
		// Copies each card field; the ItemBase part is copied by the base constructor.
		level = card_base.level;
		exp = card_base.exp;
		attack = card_base.attack;
		stamina = card_base.stamina;
		assist_skill_lv = card_base.assist_skill_lv;
	}

	/// <summary>
	/// Wraps an ItemBase and leaves every card field at 0, so the level-checked text getters show
	/// "-" for it.
	/// </summary>
	public CardBase(ItemBase item_base) : base(item_base)
	{
	}
	#endregion

	#region パブリック変数
	public int level { get; private set; }					// レベル
	public int exp { get; private set; }					// 経験値
	public int attack { get; private set; }					// 攻撃力
	public int stamina { get; private set; }				// スタミナ
	public int assist_skill_lv { get; private set; }		// アシストスキルLV

	/// <summary>
	/// アシストスキル持ってる？
	/// </summary>
	public bool have_assist_skill
	{
		get
		{
			return (assist_skill_lv > 0);
		}
	}
	/// <summary>
	/// 次のレベルまでの経験値
	/// </summary>
	public int next_exp
	{
		get
		{
			// Example: exp 30 gives 70. The result is not clamped, so an exp above 100 gives a
			// negative value.
			return (EXP_MAX - exp);
		}
	}
	#endregion

	#region privateメソッド
	// 実データバインド
	private void bind(IDictionary json_dic)
	{
		if (json_dic == null)
		{
			return;
		}

		// json_dic must be a Dictionary<string, object>, or this is null and the loop throws. Any
		// key not listed below leaves its field at 0.
		Dictionary<string, object> tmp_dic = json_dic as Dictionary<string, object>;

		foreach (KeyValuePair<string, object> data in tmp_dic)
		{
			switch (data.Key)
			{
			case "level":
				// Values are parsed through ToString, so text that is not a number throws
				// FormatException.
				level = int.Parse(data.Value.ToString());
				break;
			case "exp":
				exp = int.Parse(data.Value.ToString());
				break;
			case "attack":
				attack = int.Parse(data.Value.ToString());
				break;
			case "stamina":
				stamina = int.Parse(data.Value.ToString());
				break;
			case "assist_skill_lv":
				assist_skill_lv = int.Parse(data.Value.ToString());
				break;
			}
		}
	}
	#endregion

	#region パブリックメソッド
	public override string dump(bool output)
	{
		string ret_txt = "";

		ret_txt = base.dump(false);

		return ret_txt;
	}

	/// <summary>
	/// カードを取得
	/// </summary>
	public MstItem getMstItem()
	{
		// Starting from the empty record means a card with item_id 0 or below still returns an
		// object, and no lookup is made.
		MstItem mst_data = MstItem.getEmptyData();
		if (item_id > 0)
		{
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemAll.getData(item_id);
		}

		return mst_data;
	}

	/// <summary>
	/// カードを取得
	/// </summary>
	public MstItemCard getMstItemCard()
	{
		MstItemCard mst_data = MstItemCard.getEmptyData();
		if (item_id > 0)
		{
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(item_id);
		}

		return mst_data;
	}

	public MstItemCardEvolution getMstItemCardEvolution()
	{
		MstItemCardEvolution mst_data = MstItemCardEvolution.getEmptyData();
		if (item_id > 0)
		{
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardEvolutionAll.getData(item_id);
		}

		return mst_data;
	}

	public MstItemCardRebirth getMstItemCardRebirth()
	{
		MstItemCardRebirth mst_data = MstItemCardRebirth.getEmptyData();
		if (item_id > 0)
		{
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardRebirthAll.getData(item_id);
		}
			
		return mst_data;
	}


	/// <summary>
	/// エーススキルを取得
	/// </summary>
	public MstSkillAce getMstSkillAce()
	{
		MstSkillAce mst_data = MstSkillAce.getEmptyData();
		if (item_id > 0)
		{
			// Two lookups: the card master row supplies ace_skill_id, which is then looked up in
			// the ace skill table.
			int ace_skill_id = getMstItemCard().ace_skill_id;
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAceAll.getData(ace_skill_id);
		}

		return mst_data;
	}

	/// <summary>
	/// アシストスキル を取得
	/// </summary>
	public MstSkillAssist getMstSkillAssist()
	{
		MstSkillAssist mst_data = MstSkillAssist.getEmptyData();
		if (item_id > 0)
		{
			int assist_skill_id = getMstItemCard().assist_skill_id;
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstSkillAssistAll.getData(assist_skill_id);
		}

		return mst_data;
	}

	/// <summary>
	/// チャーを取得
	/// </summary>
	public MstChar getMstChar()
	{
		MstChar mst_data = MstChar.getEmptyData();
		if (item_id > 0)
		{
			// The character comes from the card master's char_id, not from item_id directly.
			int char_id = getMstItemCard().char_id;
			mst_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstCharAll.getData(char_id);
		}

		return mst_data;
	}

	public string getCardNameText(bool have_card)
	{
		if (have_card)
		{
			// An owned card at level 0 or below shows "-"; a card that is not owned shows three
			// question marks.
			if (level > 0)
			{
				return getMstItem().item_name;
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？？？";
		}
	}

	public string getCardDescriptionText(bool have_card)
	{
		if (have_card)
		{
			if (level > 0)
			{
				return getMstItem().description;
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？？？";
		}
	}

	public string getSchoolNameText(bool have_card)
	{
		if (have_card)
		{
			if (level > 0)
			{
				return getMstChar().school_name;
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？？？";
		}
	}

	public string getLevelText(bool have_card)
	{
		// This is computed before the have_card check, so the card master lookup runs even for
		// cards that are not owned. A level equal to level_max uses the "ffff00" tag and any other
		// level uses "ffffff", closed by "[-]": level 50 with a max of 50 gives "[ffff00]50[-]".
		string coler_code = "[" + ((level == getMstItemCard().level_max) ? "ffff00" : "ffffff") + "]";

		if (have_card)
		{
			if (level > 0)
			{
				return coler_code + level + "[-]";
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getLevelMaxText(bool have_card)
	{
		if (have_card)
		{
			if (level > 0)
			{
				return getMstItemCard().level_max.ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getCostText(bool have_card)
	{
		int cost = getMstItemCard().cost;

		if (have_card)
		{
			// Here the "-" case depends on the master cost, not on a card field.
			if (cost > 0)
			{
				return cost.ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getExpText(bool have_card)
	{
		if (have_card)
		{
			if (exp > 0)
			{
				return exp.ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getAttackText(bool have_card)
	{
		if (have_card)
		{
			if (attack > 0)
			{
				// The check uses the bound attack, but the number shown is the card master's value
				// for the current level from getAttackToLevel.
				return getMstItemCard().getAttackToLevel(level).ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getStaminaText(bool have_card)
	{
		if (have_card)
		{
			if (stamina > 0)
			{
				return stamina.ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public string getAceSkillName(bool have_card)
	{
		if (have_card)
		{
			// The ace skill name and description have no "-" case; an owned card shows whatever
			// the ace skill lookup returns.
			return getMstSkillAce().skill_name;
		}
		else
		{
			return "？？？";
		}
	}

	public string getAceSkillDescription(bool have_card)
	{
		if (have_card)
		{
			return getMstSkillAce().getDescription();
		}
		else
		{
			return "？？？";
		}
	}

	public string getAssistSkillName(bool have_card)
	{
		if (have_card)
		{
			return getMstSkillAssist().skill_name;
		}
		else
		{
			return "？？？";
		}
	}

	public string getAssistSkillDescription(bool have_card)
	{
		if (have_card)
		{
			// The description is built from the card level, not from assist_skill_lv.
			return getMstSkillAssist().getDescription(level);
		}
		else
		{
			return "？？？";
		}
	}

	public string getAssistSkillLvText(bool have_card)
	{
		if (have_card)
		{
			if (assist_skill_lv > 0)
			{
				return assist_skill_lv.ToString();
			}
			else
			{
				return "-";
			}
		}
		else
		{
			return "？";
		}
	}

	public int getSaleCost()
	{
		// The sale price comes from the master rarity and the current level.
		return MstItemCard.getSaleCost(getMstItemCard().rarity, level);
	}
	#endregion
}
