/// <summary>
/// APIバージョン：Ver.3.0.0_01
/// </summary>
public class Head
{
	/// <summary>
	/// state query (パラメータState)
	/// </summary>
	public STATE state;
	
	/// <summary>
	/// error code (パラメータerr_code)
	/// </summary>
	public ERROR_CODE err_code;
	/// <summary>
	/// Empty rather than null, so the text can go straight into a dialog, as
	/// BaseHomePhase.requestFailure does.
	/// </summary>
	public string err_msg = string.Empty; /** error message (パラメータerr_msg) */
	/// <summary>
	/// Shown as the caption of the error dialog in BaseHomePhase.requestFailure.
	/// </summary>
	public string err_title = string.Empty; /** error dialog title (パラメータerr_title) */
	
	/// <summary>
	/// state 処理結果
	/// </summary>
	public enum STATE {
	    /// <summary>
	    /// Values are explicit; changing them changes how a received number maps to a state.
	    /// </summary>
	    OK = 0, /* OK */
	    NG = 1, /* NG */
	};

	/// <summary>
	/// error code エラーコード
	/// </summary>
	public enum ERROR_CODE {
	    /// <summary>
	    /// Negative values lie outside the grouped ranges. Each group from 0 upward starts at a
	    /// multiple of 100 and counts up from there. Renumbering any value changes which received
	    /// number maps to which name.
	    /// </summary>
	    JSON_DECODE               = -7,
	    PAYMENT_VERIFY            = -6,
	    PAYMENT                   = -5,
	    MODERATED_TEXT            = -4,
	    AUTHORIZED                = -3,
	    KILL                      = -2,
	    TIME_OUT                  = -1,

        // ----------------------------------------     共通
	    /** 共通エラー 0 <= */
	    NONE                      =  0, /**   0 エラー無し */
	    /// <summary>
	    /// Values 1 to 7 are general errors, not tied to one feature.
	    /// </summary>
	    SYSTEM                    =  1, /**   1 システムエラー */
	    PARAM_INVALID             =  2, /**   2 パラメータエラー */
	    MAINTENANCE               =  3, /**   3 メンテナンス中 */
	    SERVICE_STOP              =  4, /**   4 サービス停止 */
	    APP_VERSION               =  5, /**   5 APPバージョン異常 */
	    INVALID_VERIFY            =  6, /**   6 validation failed. 署名チェック失敗 */
	    MASTER_DATA_UPDATE        =  7, /**   7 マスターデータの更新が発生する対応テーブル 範囲で、 マスターデータのバージョンが更新 */
	    
	    /** セッション認証エラー         100 <= */
	    SESSION_UNAUTHORIZED      = 100, /** 100 認証が通ってない */
	    SESSION_START             = 101, /** 101 認証前 */
	    SESSION_EXPIRED           = 102, /** 102 認証の有効期限切れ */
	    
	    /** アカウントエラー             200 <= */
	    ACCOUNT_INVALID_PASSWORD  = 200, /** 200 パスワード文字列が不正 */
	    ACCOUNT_NOT_EXSITS        = 201, /** 201 アカウントが未生成 */
	    ACCOUNT_IS_SAME           = 202, /** 202 登録しているアカウントと同じ */
	    
	    /** ユーザーエラー               300 <= */
	    USER_NOT_EXIST            = 300, /** 300 ユーザーが存在しない(通常起こらない) */
	    USER_SEARCH_SELF          = 301, /** 301 自分のIDが検索にヒットした場合 */
	    USER_NG_WORD              = 302, /** 302 使用禁止ワードを含んでいる */
	    USER_TEXT_NUM_OVER        = 303, /** 303 ユーザー名、マイページの文章長さがすごく長い */
	    USER_TEXT_BLANK           = 304, /** 304 ユーザー名、マイページの文章が空白 */
	    
	    /** フレンドエラー               400 <= */
	    FRIEND_ALREADY            = 400, /** 400 すでにフレンドである */
	    FRIEND_NOW_REQUESTING     = 401, /** 401 すでにフレンド申請を送信済み */
	    FRIEND_CANCELED           = 402, /** 402 すでに誰かにキャンセルされていた */
	    FRIEND_MY_SLOT_FULL       = 403, /** 403 自分のフレンド一覧が満杯 */
	    FRIEND_TARGET_SLOT_FULL   = 404, /** 404 相手のフレンド一覧が満杯 */
        
        /** 声援エラー                   500 <= */
	    CHEER_DAILY_LIMIT         = 500, /** 500 声援( 10 回 / 日) */
	    CHEER_MYSELF              = 501, /** 501 声援自分にできない */
	    
	    /** 強化エラー                   600 <= */
	    STRENGTHEN_LOW_MONEY      = 600, /** 600 Not enough GOLD. */
	    STRENGTHEN_MAX_LEVEL      = 601, /** 601 強化限界突破 */
    	/// <summary>
    	/// The IN_DECK codes 602, 703, 803 and 1100 share one cause across groups: the card is in a
    	/// deck.
    	/// </summary>
    	STRENGTHEN_IN_DECK        = 602, /** 602 編成中に強化しようとした */
    	
	    /** 進化エラー                   700 <= */
	    EVOLUTION_LOW_MONEY       = 700, /** 700 Not enough GOLD. */
	    EVOLUTION_NO_MORE         = 701, /** 701 むり cannot evolve card any more */
	    EVOLUTION_LOW_MATERIAL    = 702, /** 702 Not enough cards. */
    	EVOLUTION_IN_DECK         = 703, /** 703 編成中に進化しようとした */
	    
	    /** 覚醒エラー                   800 <= */
	    REBIRTH_LOW_MONEY         = 800, /** 800 Not enough GOLD. */
	    REBIRTH_MAX               = 801, /** 801 覚醒限界突破 */
	    REBIRTH_DIFFERENT_MATERIAL= 802, /** 802 This card can not be used as materials. */
    	REBIRTH_IN_DECK           = 803, /** 803 編成中に覚醒しようとした */
	    
    	/** レースエラー                 900 <= */
	    RACE_NO_RACE_LIST         = 900, /** 900 退避したレースリストが空 */
	    /// <summary>
	    /// The cap of 300 in this comment is the same one quoted at USE_ITEM_RACE_POINT_MAX.
	    /// </summary>
	    RACE_LACK_RACE_POINT      = 901, /** 901 rpot > 300 */
	    
	    /** アイテム使用エラー          1000 <= */
	    USE_ITEM_LACK_CHARGE_NUM  = 1000, /** 1000 不足充能 */
	    USE_ITEM_LACK_TICKET_NUM  = 1001, /** 1001 不足入场券 */
	    USE_ITEM_RACE_POINT_MAX   = 1002, /** 1002 race pot point will be 300 over so not use the item.(show error) */
        USE_ITEM_CARD_BAG_MAX     = 1003, /** 1003 更新カード数が持ち数を超える */
        
        /** 売却エラー                  1100 <= */
        SELL_IN_DECK              = 1100, /** 1100 編成中に売却しようとした */
        
        /** ガチャ                    1200 <= */
        GACHA_LACK_EXCHANGE_ITEM  = 1200, /** 1200 不足カード引換チケット */
        GACHA_LACK_FP             = 1201, /** 1201 不足 FP */
        GACHA_LACK_TICKET         = 1202, /** 1202 不足券 */
	    GACHA_FREE_ENDED          = 1203, /** 1203 Free draw per day has ended. */
	    GACHA_DISABLE             = 1204, /** 1204 不是有效的抽奖种类 */
	    
	    /** シリアルコード             1900 <= */
        SERIAL_INVALID            = 1900, /** 1900 シリアルコード誤入力 */
        /// <summary>
        /// Codes 1901 to 1904 carry no description; only their names tell them apart.
        /// </summary>
        SERIAL_USED               = 1901,
        SERIAL_TIME_OVER          = 1902,
        SERIAL_RECEIVED           = 1903,
        SERIAL_SERIAL_NOTHING     = 1904,
        
        /** 初心者詐称              2000 <= */
        BEGINNER_ALREADY_DECEIVED = 2000, /** 2000 既に初心者詐称 */
        
        /** 招待キーエラー          2200 <= */
        INVITE_NONE               = 2200, /** 2200 招待キーの条件なし */
        INVITE_FINISHED           = 2201, /** 2201 期限切れ */
        INVITE_ALREADY_GET_REWARD = 2202, /** 2202 招待報酬を受取済み */
        INVITE_NOT_FOUND          = 2203, /** 2203 招待キーが存在しない */
        INVITE_ONLY_DAYS          = 2204, /** 2204 日数による入力不可 */
        INVITE_MYSELF             = 2205, /** 2205 自分の招待キー */
        INVITE_MULTI              = 2206, /** 2206 一人に対して複数の招待専用キーを使用しようとした */
        
		/** デッキ編成エラー        2300 <= */
        DECK_IN_SAME_CARD            = 2300, /** 2300 デッキ編成に同じカードを入れているとき */
        DECK_COST_OVER               = 2301, /** 2301 デッキ編成に入れているカードのコストが一定以上を超えている */
        
		/** ショップエラー          2400 <= */
        SHOP_DISABLE              = 2400, /** 2400 商品が有効ではない */
	};

}
