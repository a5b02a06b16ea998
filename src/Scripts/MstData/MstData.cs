/*
 * Maps each master data type to where it lives. getFilePath builds the type's downloaded file path
 * as Config.downloadPath/mst/name. getHashKey gives the PlayerPrefs key under which getHash and
 * setHash keep the type's stored hash. getHash and setHash both go through getHashKey, so a type's
 * key and its saved hash stay paired. The names and keys repeat the SAVE_FILE_NAME and
 * SAVE_HASH_KEY constants of the matching *All classes shown, so a change on one side needs the
 * same change on the other.
 */
using UnityEngine;

/// <summary>
/// マスタデータ[共通クラス]
/// </summary>
public class MstData
{
	/// <summary>マスタデータの場所</summary>
	public const string SAVE_FILE_PATH = "mst";

	/// <summary>マスタデータの種類</summary>
	public enum DATA_TYPE
	{
		/// <summary>
		/// Values are implicit and start at 0, so inserting a member shifts every later value;
		/// RACE_BOSS_REWARD sits after CARD_ALBUM, not next to the other race rewards.
		/// </summary>
		ITEM,
		CARD,
		CARD_EVOLUTION,
		CARD_REBIRTH,
		SKILL_ACE,
		SKILL_ASSIST,
		RACE,
		RACE_RANK,
		RACE_REWARD,
		RACE_BOSS_RARE_REWARD,
		RACE_STAGE_BATTLE,
		RACE_STAGE_BATTLE_BOSS,
		RACE_STAGE,
		CHAR,
		CHAR_TALK,
		USER_EXPERIENCE,
		USER_COMMENT,
		CARD_ALBUM,
		RACE_BOSS_REWARD,
		ASSET_VERSION,
		RACE_BATTLE_BONUS_CORRECT_VALUE,
		SOUND,
		/// <summary>
		/// MAX equals 22, the count of real types, and has no case in either switch below.
		/// </summary>
		MAX
	}

	/// <summary>
	/// マスタのハッシュ値を取得.
	/// </summary>
	/// <returns>ハッシュ値.</returns>
	/// <param name="data_type">マスタ種類.</param>
	public static string getHash(DATA_TYPE data_type)
	{
		// When the key was never set, PlayerPrefs.GetString returns its default empty string
		// instead of throwing.
		return PlayerPrefs.GetString(getHashKey(data_type));
	}

	/// <summary>
	/// マスタのハッシュ値をセット.
	/// </summary>
	/// <param name="data_type">Data type.</param>
	/// <param name="hash">ハッシュ値.</param>
	public static void setHash(DATA_TYPE data_type, string hash)
	{
		// PlayerPrefs writes the value to disk when Unity saves preferences, for example on
		// PlayerPrefs.Save or a normal quit.
		PlayerPrefs.SetString(getHashKey(data_type), hash);
	}

	/// <summary>
	/// マスタデータのパスを取得する
	/// </summary>
	/// <returns>パス.</returns>
	/// <param name="data_type">マスタデータの種類.</param>
	public static string getFilePath(DATA_TYPE data_type)
	{
		var file_name = string.Empty;
		// Each of the 22 real types has one case here; the name must equal the matching class's
		// SAVE_FILE_NAME, as ITEM does with MstItemAll.
		switch(data_type)
		{
			case DATA_TYPE.ITEM:						file_name = "afc611ea368f8512fae3d0b928767d6d";	break;
			case DATA_TYPE.CARD:						file_name = "f726f1f5fcff7d8fba0d0d35bb3acfec";	break;
			case DATA_TYPE.CARD_EVOLUTION:				file_name = "dbaaf752193bff7238a32bf3336a69ad";	break;
			case DATA_TYPE.CARD_REBIRTH:				file_name = "10e18dec4d32aa14d6a82af98d99d40b";	break;
			case DATA_TYPE.SKILL_ACE:					file_name = "1137439152adf2fa59af8ad1e2bb3f9c";	break;
			case DATA_TYPE.SKILL_ASSIST:				file_name = "239dfa6db6e370acaf312a0a6f761211";	break;
			case DATA_TYPE.RACE:						file_name = "ed08b6682778611f1e39d2f41fd19728";	break;
			case DATA_TYPE.RACE_RANK:					file_name = "c6f256c5dd083ecda196733425386360";	break;
			case DATA_TYPE.RACE_REWARD:					file_name = "04b2bcd3058d2c907cc3c17b8d97b672";	break;
			case DATA_TYPE.RACE_BOSS_RARE_REWARD:		file_name = "94c56c25d72152e81042d0b59fe69492";	break;
			case DATA_TYPE.RACE_BOSS_REWARD:			file_name = "514b81e2735925731ae85da8bc68ef6a";	break;
			case DATA_TYPE.RACE_STAGE_BATTLE:			file_name = "9b9a39a1043216806c3ce7f63d57c331";	break;
			case DATA_TYPE.RACE_STAGE_BATTLE_BOSS:		file_name = "fb3d1eac3840d81cb09e191e8234c411";	break;
			case DATA_TYPE.RACE_STAGE:					file_name = "ab296bc5d7a1376693d77b2c57ffcaf5";	break;
			case DATA_TYPE.CHAR:						file_name = "232dc66ccb23a081d2e966ce86515d14";	break;
			case DATA_TYPE.CHAR_TALK:					file_name = "4b01f01138c293e7adba1400ceb623f6";	break;	
			case DATA_TYPE.USER_EXPERIENCE:				file_name = "eb5daf9bd509e2f4c8dce5615a38a949";	break;	
			case DATA_TYPE.USER_COMMENT:				file_name = "55e4ed08c1ce701fbc47be82c7923bd8";	break;	
			case DATA_TYPE.CARD_ALBUM:					file_name = "6f0e87901878f298af8b1dd5c79d30c0";	break;
			case DATA_TYPE.ASSET_VERSION:				file_name = "d6cea1c7d8b498a873572cb7c4b9e245";	break;	
			case DATA_TYPE.RACE_BATTLE_BONUS_CORRECT_VALUE:
														file_name = "c7ad5e05d6426ca41a9224b2b64f215f"; break;
			case DATA_TYPE.SOUND: file_name = "35d662f7a76eb79ec5c792695eec178f";	break;
		}

		// マスタは保存場所が全て変わっているのでここで一緒に返すようにする
		return string.Format("{0}/{1}/{2}", Config.downloadPath, SAVE_FILE_PATH, file_name);
	}

	/// <summary>
	/// マスタのハッシュ値のキーを取得
	/// </summary>
	/// <returns>ハッシュ値キー.</returns>
	/// <param name="data_type">マスタ種類.</param>
	public static string getHashKey(DATA_TYPE data_type)
	{
		var hash_key = string.Empty;
		// Every real type has a case here. These strings are PlayerPrefs key names, so renaming
		// one makes getHash miss the hash saved under the old name.
		switch(data_type)
		{
			case DATA_TYPE.ITEM:						hash_key = "mst_item_hash";									break;
			case DATA_TYPE.CARD:						hash_key = "mst_item_card_hash";							break;
			case DATA_TYPE.CARD_EVOLUTION:				hash_key = "mst_item_card_evolustion_hash";					break;
			case DATA_TYPE.CARD_REBIRTH:				hash_key = "mst_item_card_rebirth_hash";					break;
			case DATA_TYPE.SKILL_ACE:					hash_key = "mst_skill_ace_hash";							break;
			case DATA_TYPE.SKILL_ASSIST:				hash_key = "mst_skill_assist_hash";							break;
			case DATA_TYPE.RACE:						hash_key = "mst_race_hash";									break;
			case DATA_TYPE.RACE_RANK:					hash_key = "mst_race_rank_hash";							break;
			// Keep these exact strings, which also equal MstRaceRewardAll.SAVE_HASH_KEY and
			// MstRaceBossRareRewardAll.SAVE_HASH_KEY.
			case DATA_TYPE.RACE_REWARD:					hash_key = "mst_race_rewawrd_hash";							break;
			case DATA_TYPE.RACE_BOSS_RARE_REWARD:		hash_key = "mst_race_boss_rare_rewawrd_hash";				break;
			case DATA_TYPE.RACE_BOSS_REWARD:			hash_key = "mst_race_boss_rewawrd_hash";					break;
			case DATA_TYPE.RACE_STAGE_BATTLE:			hash_key = "mst_race_stage_battle_hash";					break;
			case DATA_TYPE.RACE_STAGE_BATTLE_BOSS:		hash_key = "mst_race_stage_battle_boss_hash";				break;
			case DATA_TYPE.RACE_STAGE:					hash_key = "mst_race_stage_hash";							break;
			case DATA_TYPE.CHAR:						hash_key = "mst_char_hash";									break;
			case DATA_TYPE.CHAR_TALK:					hash_key = "mst_char_talk_hash";							break;
			case DATA_TYPE.USER_EXPERIENCE:				hash_key = "mst_user_experience_hash";						break;
			case DATA_TYPE.USER_COMMENT:				hash_key = "mst_user_comment_hash";							break;
			case DATA_TYPE.CARD_ALBUM:					hash_key = "mst_card_album_hash";							break;
			case DATA_TYPE.ASSET_VERSION:				hash_key = "mst_asset_version_hash";						break;
			case DATA_TYPE.RACE_BATTLE_BONUS_CORRECT_VALUE:
														hash_key = "mst_battle_bonus_correct_value_hash"; 			break;
			case DATA_TYPE.SOUND:						hash_key = "mst_sound_hash";								break;
		}
		// For MAX no case matches, so the initial string.Empty is returned.
		return hash_key;
	}
}
