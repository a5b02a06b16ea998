/*
 * Represents one card master row parsed from a JSON dictionary and supplies the card formulas:
 * attack scaled by level, sale price, evolution and rebirth fees, and card image names. bind fills
 * the stat properties, which have private setters, and have_ace_skill and have_assist_skill derive
 * their flags from the skill ids. The static cost methods draw on the rarity tables in
 * getBaseSaleCost, getMixBaseCost and getDiscountCost. The strengthening fee comes from the
 * DataFrameCtrl singleton, so that instance must exist when getStrengthenCost runs. getCardBase
 * turns this master row into a CardBase for a given level.
 */
using System.Collections;
using System.Collections.Generic;
using Cymemex.Server.Response;
using UnityEngine;

// カードアイテムのマスターデータ格納クラス
public class MstItemCard : Cymemex.Server.Response.Data
{
	public MstItemCard( IDictionary json_dic ) : base( json_dic ) 
	{
		bind(json_dic);
	}

	// カードID
	public int item_id {
		get;
		private set;
	}

	// レアリティ
	public RARITY rarity {
		get;
		private set;
	}

	// レベルMAX
	public int level_max {
		get;
		private set;
	}

	// コスト
	public int cost {
		get;
		private set;
	}

	// レーサータイプ
	public RACER_TYPE racer_type {
		get;
		private set;
	}

	// 攻撃力
	public int attack {
		get;
		private set;
	}

	// 攻撃力最大
	public int attack_max {
		get;
		private set;
	}

	// スタミナ
	public int stamina {
		get;
		private set;
	}

	// エーススキルID
	public int ace_skill_id {
		get;
		private set;
	}

	// アシストスキルID
	public int assist_skill_id {
		get;
		private set;
	}

	// チームタイプ
	public TEAM_TYPE team_type {
		get;
		private set;
	}

	// キャラクターid
	public int char_id {
		get;
		private set;
	}

	// エーススキルを持っているか
	public bool have_ace_skill 
	{
		get{
			// Any id of 0 or below counts as no skill, including the -1 that getEmptyData sets.
			return ace_skill_id > 0;
		}
	}

	// アシストスキルを持っているか
	public bool have_assist_skill 
	{
		get{
			return assist_skill_id > 0;
		}
	}

	// 経験値
	public const int MAX_EXP = 100;
	// スタミナ
	public const int MAX_STAMINA = 10;

	// レアリティ
	public enum RARITY
	{
		/// <summary>
		/// Values start at 1 and step by one, with four steps per tier in the order N, R, SR, UR,
		/// LR. The cost tables key on these values, so reordering them changes every fee.
		/// </summary>
		N = 1,    // N
		N_P,      // N+
		N_PP,     // N++
		N_PPP,    // N+++
		R,        // R
		R_P,      // R+
		R_PP,     // R++
		R_PPP,    // R+++
		SR,       // SR
		SR_P,     // SR+
		SR_PP,    // SR++
		SR_PPP,   // SR+++
		UR,       // UR
		UR_P,     // UR+
		UR_PP,    // UR++
		UR_PPP,   // UR+++
		LR,       // LR
		LR_P,     // LR+
		LR_PP,    // LR++
		LR_PPP,    // LR+++
	}

	// レーサータイプ
	public enum RACER_TYPE
	{
		SPRINTER = 0,   // スプリンター
		CLIMBER,    // クライマー
		ALLROUNDER,    // オールラウンダー
	}
	
	// チームタイプ
	public enum TEAM_TYPE
	{
		NONE = 0,           // 設定なし
		SOUHOKU = 1,		// 総北
		HAKONE = 2,			// 箱根
		KYOTO_HUSHIMI = 3,	// 京都伏見
	}
	
	private void bind( IDictionary json_dic )
	{
		// Unlisted keys are skipped and missing ones stay at their defaults; the enum fields are
		// cast from the parsed int without validation.
		foreach( string key in json_dic.Keys ){
			object value = json_dic[key];
			switch(key)
			{
			case "item_id":
				this.item_id = int.Parse( value.ToString() );
				break;
			case "rarity":
				this.rarity = (MstItemCard.RARITY)int.Parse( value.ToString() );
				break;
			case "level_max":
				this.level_max = int.Parse( value.ToString() );
				break;
			case "cost":
				this.cost = int.Parse( value.ToString() );
				break;
			case "racer_type":
				this.racer_type = (MstItemCard.RACER_TYPE)int.Parse( value.ToString() );
				break;
			case "attack":
				this.attack = int.Parse( value.ToString() );
				break;
			case "attack_max":
				this.attack_max = int.Parse( value.ToString() );
				break;
			case "stamina":
				this.stamina = int.Parse( value.ToString() );
				break;
			case "ace_skill_id":
				this.ace_skill_id = int.Parse( value.ToString() );
				break;
			case "assist_skill_id":
				this.assist_skill_id = int.Parse( value.ToString() );
				break;
			case "team_type":
				this.team_type = (MstItemCard.TEAM_TYPE)int.Parse( value.ToString() );
				break;
			case "char_id":
				this.char_id = int.Parse( value.ToString() );
				break;
			}
		}
	}

	// カードの画像のファイル名を取得
	public static string getCardFileName( MstItem.FILENAME_TYPE _filename_type, string filename ){
		// Uses the same prefix rule as MstItem.getItemFileName, and an unmatched type returns
		// filename unchanged; for example, S with "1001" gives "images_card_s_1001".
		switch( _filename_type )
		{
			case MstItem.FILENAME_TYPE.LL:
				filename = string.Format("images_card_ll_{0}", filename );
				break;
			case MstItem.FILENAME_TYPE.L:
				filename = string.Format("images_card_l_{0}", filename );
				break;
			case MstItem.FILENAME_TYPE.LM:
				filename = string.Format("images_card_lm_{0}", filename );
				break;
			case MstItem.FILENAME_TYPE.M:
				filename = string.Format("images_card_m_{0}", filename );
				break;
			case MstItem.FILENAME_TYPE.S:
				filename = string.Format("images_card_s_{0}", filename );
				break;
		}
		return filename;
	}

	// カードのレベルに対応した攻撃力を返す
	public int getAttackToLevel( int level ){
		// Level 1 returns the base attack. Any other level scales the gap up to attack_max by
		// level/level_max in float and rounds the result. For example, with attack 100, attack_max
		// 200 and level_max 50, level 25 gives 100 + round(100*25/50) = 150, and level 50 reaches
		// 200.
		if( 1 == level )
			return this.attack;
		return this.attack + Mathf.RoundToInt( ( (float)this.attack_max - (float)this.attack ) * level / this.level_max );
	}

	// 基礎金額
	private static int getBaseSaleCost( RARITY rarity ){
		// A rarity outside the table yields 0, which makes getSaleCost return 0 as well.
		int cost = 0;
		switch( rarity )
		{
			case MstItemCard.RARITY.N: //通常
				cost = 1;
				break;
			case MstItemCard.RARITY.N_P: //2次進化後
				cost = 2;
				break;
			case MstItemCard.RARITY.N_PP: //3次進化後
				cost = 3;
				break;
			case MstItemCard.RARITY.N_PPP: //4次進化後
				cost = 5;
				break;
			
			case MstItemCard.RARITY.R: //通常
				cost = MAX_STAMINA;
				break;
			case MstItemCard.RARITY.R_P: //2次進化後
				cost = 15;
				break;
			case MstItemCard.RARITY.R_PP: //3次進化後
				cost = 20;
				break;
			case MstItemCard.RARITY.R_PPP: //4次進化後
				cost = 30;
				break;
			
			case MstItemCard.RARITY.SR: //通常
				cost = 75;
				break;
			case MstItemCard.RARITY.SR_P: //2次進化後
				cost = 90;
				break;
			case MstItemCard.RARITY.SR_PP: //3次進化後
				cost = 105;
				break;
			case MstItemCard.RARITY.SR_PPP: //4次進化後
				cost = 150;
				break;
			
			case MstItemCard.RARITY.UR: //通常
				cost = 120;
				break;
			case MstItemCard.RARITY.UR_P: //2次進化後
				cost = 240;
				break;
			case MstItemCard.RARITY.UR_PP: //3次進化後
				cost = 360;
				break;
			case MstItemCard.RARITY.UR_PPP: //4次進化後
				cost = 500;
				break;

			case MstItemCard.RARITY.LR: //通常
				cost = 800;
				break;
			case MstItemCard.RARITY.LR_P: //2次進化後
				cost = 1000;
				break;
			case MstItemCard.RARITY.LR_PP: //3次進化後
				cost = 1200;
				break;
			case MstItemCard.RARITY.LR_PPP: //4次進化後
				cost = 1500;
				break;
		}
		return cost;
	}

	// 売却
	// 【計算式】
	// 売却価格＝とあるカードの「基礎金額(※)」×100×（1＋（カードレベル－1）×0.05）
	// （※「基礎金額」はカードのレアリティと進化状態に応じて下記の表で定められる値）
	public static int getSaleCost( RARITY rarity, int card_lv ){
		// Each level above 1 adds 5% to 100 times the base amount; for example, SR (base 75) at
		// level 11 gives round(100 * 1.5 * 75) = 11250.
		return Mathf.RoundToInt( 100f * ( 1f + ( card_lv - 1f ) * 0.05f ) * getBaseSaleCost( rarity ) );
	}

	// 強化
	public static int getStrengthenCost( int base_card_lv, int material_card_cnt ){
		// This fee is computed by DataFrameCtrl from the base card level and the number of
		// material cards, not by a table in this class.
		return SingletonMonoBehaviour<DataFrameCtrl>.Instance.getEventStrengthenCost( base_card_lv, material_card_cnt );
	}

	// 進化
	// 【計算式】
	// 進化費用＝カードのレアリティで決まる基礎費用
	public static int getEvolutionCost( RARITY rarity ){
		return getMixBaseCost( rarity );
	}

	// 生まれ変わり
	// 【計算式】
	// 基礎費用＝メインカードのレアリティで決まる費用
	// 割引分＝素材カードのレベル×素材カードのレアリティによってきまる一定額
	// 合成費用＝基礎費用－割引分
	public static int getRebirthCost(CardBag base_card, CardBag material_card)
	{
		// The fee is the main card's tier fee minus a discount set by the material card's tier and
		// level. For example, an SR main card (100000) with an R material at level 20 (20*500 =
		// 10000) costs 90000.
		return getMixBaseCost( base_card.getMstItemCard().rarity ) - getDiscountCost(material_card.getMstItemCard().rarity, material_card.level);
	}

	// 進化・生まれ変わりの基礎費用
	private static int getMixBaseCost( RARITY rarity ){
		int cost = 0;
		// All four stages within a tier share one fee, and an unmatched rarity gives 0.
		switch( rarity )
		{
			case MstItemCard.RARITY.N: //N
			case MstItemCard.RARITY.N_P: //N+
			case MstItemCard.RARITY.N_PP: //N++
			case MstItemCard.RARITY.N_PPP: //N+++
				cost = 10000;
				break;
			
			case MstItemCard.RARITY.R: //R
			case MstItemCard.RARITY.R_P: //R+
			case MstItemCard.RARITY.R_PP: //R++
			case MstItemCard.RARITY.R_PPP: //R+++
				cost = 30000;
				break;
			
			case MstItemCard.RARITY.SR: //SR
			case MstItemCard.RARITY.SR_P: //SR+
			case MstItemCard.RARITY.SR_PP: //SR++
			case MstItemCard.RARITY.SR_PPP: //SR+++
				cost = 100000;
				break;
			
			case MstItemCard.RARITY.UR: //UR
			case MstItemCard.RARITY.UR_P: //UR+
			case MstItemCard.RARITY.UR_PP: //UR++
			case MstItemCard.RARITY.UR_PPP: //UR+++
				cost = 200000;
				break;

			case MstItemCard.RARITY.LR: //LR
			case MstItemCard.RARITY.LR_P: //LR+
			case MstItemCard.RARITY.LR_PP: //LR++
			case MstItemCard.RARITY.LR_PPP: //LR+++
				cost = 300000;
				break;
		}
		return cost;
	}

	// 生まれ変わりの割引費用
	private static int getDiscountCost( RARITY rarity, int card_lv ){
		int cost = 0;
		// The discount grows linearly with the material level at a rate set per tier; for example,
		// an N material at level 8 gives 2000, and an unmatched rarity gives 0.
		switch( rarity )
		{
			case MstItemCard.RARITY.N: //N
			case MstItemCard.RARITY.N_P: //N+
			case MstItemCard.RARITY.N_PP: //N++
			case MstItemCard.RARITY.N_PPP: //N+++
				cost = card_lv * 250;
				break;
			
			case MstItemCard.RARITY.R: //R
			case MstItemCard.RARITY.R_P: //R+
			case MstItemCard.RARITY.R_PP: //R++
			case MstItemCard.RARITY.R_PPP: //R+++
				cost = card_lv * 500;
				break;
			
			case MstItemCard.RARITY.SR: //SR
			case MstItemCard.RARITY.SR_P: //SR+
			case MstItemCard.RARITY.SR_PP: //SR++
			case MstItemCard.RARITY.SR_PPP: //SR+++
				cost = card_lv * 1250;
				break;
			
			case MstItemCard.RARITY.UR: //UR
			case MstItemCard.RARITY.UR_P: //UR+
			case MstItemCard.RARITY.UR_PP: //UR++
			case MstItemCard.RARITY.UR_PPP: //UR+++
				cost = card_lv * 2000;
				break;
			
			case MstItemCard.RARITY.LR: //LR
			case MstItemCard.RARITY.LR_P: //LR+
			case MstItemCard.RARITY.LR_PP: //LR++
			case MstItemCard.RARITY.LR_PPP: //LR+++
				cost = card_lv * 2500;
				break;
		}
		return cost;
	}

	// 空のデータを作成する
	public static MstItemCard getEmptyData()
	{
		// With an empty dictionary, bind sets nothing, and the initializer fills in placeholders,
		// including skill ids of -1 so that both skill flags are false.
		return new MstItemCard( new Dictionary<string, object>() ){
			item_id = -1,
			rarity = MstItemCard.RARITY.N,
			level_max = 0,
			cost = 0,
			racer_type = MstItemCard.RACER_TYPE.ALLROUNDER,
			attack = 0,
			attack_max = 0,
			stamina = 0,
			ace_skill_id = -1,
			assist_skill_id = -1,
			team_type = MstItemCard.TEAM_TYPE.NONE,
			char_id = -1,
		};
	}

    // カードベースを作る ※ローカル編成表で使用する
    public CardBase getCardBase(int level)
    {
        CardBase ret;

        //カードベースを作る
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // The level is the argument and exp starts at 0; attack is the base value, not the result
        // of getAttackToLevel for that level.
        dic.Add("item_id", this.item_id);
        dic.Add("level", level);
        dic.Add("exp", 0);
        dic.Add("attack", this.attack);
        dic.Add("stamina", this.stamina);
        // The assist skill level is 1 when the card has an assist skill and 0 otherwise.
        dic.Add("assist_skill_lv", this.have_assist_skill ? 1 : 0);

        ret = new CardBase(dic);

        return ret;
    }
}
