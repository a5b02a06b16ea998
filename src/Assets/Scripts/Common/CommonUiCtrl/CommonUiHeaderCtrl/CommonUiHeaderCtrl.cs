/*
 * Singleton that owns the common header. attach instantiates its prefab under a target, but only
 * when no instance exists. Awake gathers the slide tweens that playIn and playOut drive and finds
 * the UiSlide (Top) root. setHeaderWindow hides the active header windows under that root, creates
 * the requested one from its prefab on first use and caches it by HEADER_TYPE, runs its init with
 * the caption, and shows it. updateInfo and getHeaderWindow read that cache, so a header type is
 * reachable only after setHeaderWindow has created it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 共通UI(ヘッダの制御を担当).
/// </summary>
public class CommonUiHeaderCtrl : SingletonMonoBehaviour<CommonUiHeaderCtrl>
{
	public enum CAPTION_TYPE{
		NONE = 0,
		PARTICIPATION_TEAM_CONFIRM,
		RACE_FRIEND_SELECT,
		RACE_SELECT,
		RACE_RESULT,
		RACE_RESULT_FRIEND,

		CARD_MENU,
		TEAM_EDIT,
		TEAM_MEMBER_SELECT,
		CARD_STRENGTHEN_CONFIRM,
		CARD_STRENGTHEN_SELECTBASE,
		CARD_STRENGTHEN_SELECTMATERIAL,
		CARD_EVOLUTION_SELECTBASE,
		CARD_EVOLUTION_CONFIRM,
		CARD_REBIRTH_SELECTBASE,	// 253.カード限界突破対応
		CARD_REBIRTH_SELECTMATERIAL,
		CARD_REBIRTH_CONFIRM,
		CARD_LIST,
		CARD_BUY_SELECT,				// 151.セール

		FRIEND_MENU,
		FRIEND_LIST,
		FRIEND_INFO,
		COMMENT_HISTORY_LIST,
		FRIEND_REQUEST_LIST,
		FRIEND_PENDING_LIST,
		FRIEND_PENDING_CONFIRM,
		FRIEND_SEARCH,

		NEWS_LIST,

		PRESENT_LIST,

		SHOP_MENU_MAIN,
		SHOP_MENU_RACEPOINT_CHARGE,
		SHOP_MENU_CONTINUE_CHARGE,
		SHOP_MENU_CARD_EXPAND,

		OTHER_MENU,

		OPTION,
		TAKEOVER,
		INVITE,
		INVITE_SUCCESS_LIST,

		DICTIONARY_CARD_LIST,
		DICTIONARY_RACE_LIST,

		INPUT_PLAYER_NAME,
		
		RACE_START,
		
		// 149.ビギナーミッション
		BEGINNER_MISSION,
		
		SERIAL,		// 247.纏めて連絡
	}

	/// <summary>
	/// ヘッダー出しわけ.
	/// </summary>
	public enum HEADER_TYPE{
		NONE = 0,
		HOME,
		FRAME,	// 2015/01/31 統合
		SORT,	// 2015/01/31 統合
		RACE_SELECT,
		RACE_SELECT_TUTORIAL,
		CARD_DETILE,	// 246.カード詳細:チーム名出るように
	}

	/// <summary>
	/// Caption text for each CAPTION_TYPE. Every member of the enum has an entry, so
	/// HeaderFrame.setLabelCaption always finds one, and a new member needs a line here too.
	/// </summary>
	public static readonly Dictionary<CAPTION_TYPE, string> CAPTION_NAME = new Dictionary<CAPTION_TYPE, string>() {
		{ CAPTION_TYPE.NONE,						string.Empty },
		{ CAPTION_TYPE.PARTICIPATION_TEAM_CONFIRM,	"出場チーム確認" },
		{ CAPTION_TYPE.RACE_FRIEND_SELECT,			"フレンドメンバー選択" },
		{ CAPTION_TYPE.RACE_SELECT, 				"レース一覧" },
		{ CAPTION_TYPE.RACE_RESULT,					string.Empty },
		{ CAPTION_TYPE.RACE_RESULT_FRIEND,			"参加してくれたプレイヤー" },

		{ CAPTION_TYPE.CARD_MENU,					"デッキメニュー" },
		{ CAPTION_TYPE.TEAM_EDIT,					"デッキ編成" },
		{ CAPTION_TYPE.TEAM_MEMBER_SELECT,			"カード選択" },
		{ CAPTION_TYPE.CARD_STRENGTHEN_CONFIRM,		"強化確認" },
		{ CAPTION_TYPE.CARD_STRENGTHEN_SELECTBASE,		"強化ベース選択" },
		{ CAPTION_TYPE.CARD_STRENGTHEN_SELECTMATERIAL,	"強化素材選択" },
		{ CAPTION_TYPE.CARD_EVOLUTION_SELECTBASE,	"進化ベース選択" },
		{ CAPTION_TYPE.CARD_EVOLUTION_CONFIRM,		"進化確認" },
		{ CAPTION_TYPE.CARD_REBIRTH_SELECTBASE,		"限界突破ベース選択" },			// 253.カード限界突破対応
		{ CAPTION_TYPE.CARD_REBIRTH_SELECTMATERIAL,	"限界突破素材選択" },
		{ CAPTION_TYPE.CARD_REBIRTH_CONFIRM,		"限界突破確認" },
		{ CAPTION_TYPE.CARD_LIST,					"カード一覧" },
		{ CAPTION_TYPE.CARD_BUY_SELECT,				"売却カード選択" },				// 151.セール売却選択

		{ CAPTION_TYPE.FRIEND_MENU,					"フレンドメニュー" },
		{ CAPTION_TYPE.FRIEND_LIST,					"フレンド一覧" },
		{ CAPTION_TYPE.FRIEND_INFO,					"フレンド情報" },
		{ CAPTION_TYPE.COMMENT_HISTORY_LIST,		"挨拶履歴" },
		{ CAPTION_TYPE.FRIEND_REQUEST_LIST,			"申請一覧" },
		{ CAPTION_TYPE.FRIEND_PENDING_LIST,			"承認待ち一覧" },
		{ CAPTION_TYPE.FRIEND_PENDING_CONFIRM,		"フレンド情報" },
		{ CAPTION_TYPE.FRIEND_SEARCH,				"フレンド検索" },

		{ CAPTION_TYPE.NEWS_LIST,					"新着情報" },

		{ CAPTION_TYPE.PRESENT_LIST,				"プレゼント" },

		{ CAPTION_TYPE.SHOP_MENU_MAIN,				"ショップメニュー" },
		{ CAPTION_TYPE.SHOP_MENU_RACEPOINT_CHARGE,	"ライフCREDIT" },
		{ CAPTION_TYPE.SHOP_MENU_CONTINUE_CHARGE,	"コンティニューCREDIT" },
		{ CAPTION_TYPE.SHOP_MENU_CARD_EXPAND,		"カード所持枠の拡張" },

		{ CAPTION_TYPE.OTHER_MENU,					"その他メニュー" },

		{ CAPTION_TYPE.OPTION,						"オプション" },
		{ CAPTION_TYPE.TAKEOVER,					"データ引き継ぎ" },
		{ CAPTION_TYPE.INVITE,						"招待" },
		{ CAPTION_TYPE.INVITE_SUCCESS_LIST,			"招待成功リスト" },

		{ CAPTION_TYPE.DICTIONARY_CARD_LIST,		"カード図鑑" },
		{ CAPTION_TYPE.DICTIONARY_RACE_LIST,		"レース図鑑" },

		{ CAPTION_TYPE.INPUT_PLAYER_NAME,			"名前登録" },
		
		{ CAPTION_TYPE.RACE_START,					"レース開始" },
		
		// 149.ビギナーミッション
		{ CAPTION_TYPE.BEGINNER_MISSION,				"ビギナーミッション" },
		
		{ CAPTION_TYPE.SERIAL,				"シリアル" },		// 247.
	};

	public static string PREFAB_PATH = "Prefabs/Common/CommonUiHeader";

	/// <summary>
	/// アニメ中かどうか.
	/// </summary>
	public bool isPlay
	{
		get
		{
			// True while any tween gathered in Awake is still playing, and false when the list is
			// empty.
			int find_index = this.mUiTweenList.FindIndex(x => x.isPlay);
			return (find_index >= 0);
		}
	}

	/// <summary>
	/// 初期化が終了したかどうか.
	/// </summary>
	public bool isFinishInit {
		get;
		private set;
	}
	/// <summary>
	/// 表示されているかどうか.
	/// </summary>
	public bool isVisible {
		get;
		private set;
	}

	private List<BaseUiTween> mUiTweenList;

	private WidgetCollectionCtrl mSimpleListViewItem;

	// 行動力回復更新情報
	private System.DateTime mUpdateTime;		// 自動回復. 行動力以外の情報
	private System.DateTime mLastUpdateTime;	// 更新時間.
	private System.DateTime mRecoveryTime;		// 回復時間.

	private GameObject mWindowRootObject = null;

	private Dictionary<HEADER_TYPE, BaseHeaderWindow> mHeaderWindowDic = null;

	protected override void Awake()
	{
		base.Awake();
		// When CheckInstance returns false, the rest of Awake is skipped and these fields stay
		// unset.
		if(!CheckInstance()){
			return;
		}

		mUiTweenList = new List<BaseUiTween>();
		// Gathered only once. Tweens inside header windows created later by setHeaderWindow are
		// not added, so playIn, playOut and isPlay cover only the children present at Awake.
		foreach(BaseUiTween ui_tween in this.transform.GetComponentsInChildren<BaseUiTween>()){
			this.mUiTweenList.Add(ui_tween);
		}

		this.mSimpleListViewItem = this.gameObject.GetComponent<WidgetCollectionCtrl>();
		this.mSimpleListViewItem.scanWidgets(this.gameObject);

		// ヘッダー用Window.
		mWindowRootObject = Util.findChildRecursion( transform, "UiSlide (Top)" );
		mHeaderWindowDic = new Dictionary<HEADER_TYPE, BaseHeaderWindow>();

		// isFinishInit stays false from Awake until Start runs and sets it to true.
		this.isFinishInit = false;
	}

	IEnumerator Start()
	{
		this.isFinishInit = true;

		yield break;
	}

	void OnDestroy()
	{
	}

	public static void attach(GameObject target)
	{
		// Only one header is attached; later calls do nothing while an instance exists.
		if (SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance != null)
		{
			return;
		}

		string path = PREFAB_PATH;
		GameObject prefab = Resources.Load(path) as GameObject;
		GameObject obj = NGUITools.AddChild(target, prefab);
		// AddChild instantiates a copy, and renaming it to the prefab's name drops the clone
		// suffix Unity appends.
		obj.name = prefab.name;
	}

	public void playIn()
	{
		foreach(BaseUiTween ui_tween in this.mUiTweenList)
		{
			ui_tween.playIn();
		}
	}

	public void playOut()
	{
		foreach(BaseUiTween ui_tween in this.mUiTweenList)
		{
			ui_tween.playOut();
		}
	}

	/// <summary>
	/// ライフ等の情報の更新.
	/// </summary>
	public void updateInfo()
	{
		// Requires setHeaderWindow(HOME, ...) to have run once. Before that, the lookup returns
		// null and the call below throws NullReferenceException.
		HeaderHome header_home = (HeaderHome)SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(HEADER_TYPE.HOME);

		header_home.updateInfo();
	}

	/// <summary>
	/// 対象となるHeaderのWindowを返却.
	/// </summary>
	/// <returns>The header window.</returns>
	/// <param name="header_type">UI_TYPE.</param>
	public BaseHeaderWindow getHeaderWindow(HEADER_TYPE header_type) {
		// Returns null for a type that setHeaderWindow has not yet created.
		return mHeaderWindowDic.ContainsKey(header_type) ? mHeaderWindowDic[header_type] : null;
	}

	/// <summary>
	/// uiヘッダーウィンドウの切り替え.
	/// </summary>
	/// <param name="header_type">切り替えるUIヘッダのタイプ.</param>
	/// <param name="caption_type">キャプション種類.</param>
	public void setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE header_type, CommonUiHeaderCtrl.CAPTION_TYPE caption_type) {
		//  全て非表示に
		foreach(BaseHeaderWindow window in mWindowRootObject.GetComponentsInChildren<BaseHeaderWindow>() ) {
			// Without includeInactive, only active windows are returned, so windows already hidden
			// are skipped. The check skips entries Unity reports as destroyed.
			if (window) {
				NGUITools.SetActive(window.gameObject, false);
			}
		}
		
		//  ヘッダーWindow取得.
		BaseHeaderWindow headerWindow = getHeaderWindow(header_type);
		//  ヘッダーWindow作成.
		if ( headerWindow == null ) {
			// First use of this type: the prefab is instantiated under the root and cached, so
			// later switches reuse the same window along with its state.
			GameObject prefab = getHeaderPrefab(header_type);
			GameObject go = NGUITools.AddChild(mWindowRootObject, prefab);
			headerWindow = go.GetComponent<BaseHeaderWindow>();
			// Setting name on the component renames its GameObject.
			headerWindow.name = prefab.name;
			
			mHeaderWindowDic[header_type] = headerWindow;
		}
		// setup.
		switch(header_type)
		{
		// HOME needs no init here; its panels are refreshed through updateInfo.
		case HEADER_TYPE.HOME:
			break;
		case HEADER_TYPE.FRAME:
		case HEADER_TYPE.CARD_DETILE:
			HeaderFrame frame = headerWindow as HeaderFrame;
			// CARD_DETILE loads the HeaderCardDetail prefab, which inherits this HeaderFrame init.
			frame.init(caption_type);
			break;
		case HEADER_TYPE.SORT:
			HeaderSort sort = headerWindow as HeaderSort;
			// Runs the HeaderSort override, which does the frame setup and then re-enables the
			// sort button.
			sort.init(caption_type);
			break;
		case HEADER_TYPE.RACE_SELECT:
			HeaderRaceSelect select = headerWindow as HeaderRaceSelect;
			// HeaderRaceSelect has no init of its own, so this is HeaderFrame's. Its buttons are
			// set separately through setRaceType.
			select.init(caption_type);
			break;
		case HEADER_TYPE.RACE_SELECT_TUTORIAL:
			HeaderRaceSelectTutorial tutorial = headerWindow as HeaderRaceSelectTutorial;
			// Resolves to the inherited HeaderFrame init, not HeaderRaceSelectTutorial's
			// parameterless init, which runs from Start.
			tutorial.init(caption_type);
			break;
		}
		
		//  表示に設定.
		NGUITools.SetActive(headerWindow.gameObject, true);
	}

	/// <summary>
	/// ヘッダウィンドウのプレハブパス取得.
	/// </summary>
	/// <returns>The window name.</returns>
	/// <param name="header_type">Header type.</param>
	private GameObject getHeaderPrefab(HEADER_TYPE header_type) {
		// Returns null for a type with no case below, such as NONE.
		GameObject prefab = null;
		//  指定ヘッダプレハブウィンドウの読み込み.
		switch( header_type ) {
		case HEADER_TYPE.HOME: prefab = Resources.Load( HeaderHome.PREFAB_PATH ) as GameObject; break;
		case HEADER_TYPE.FRAME: prefab = Resources.Load( HeaderFrame.PREFAB_PATH ) as GameObject; break;
		case HEADER_TYPE.SORT: prefab = Resources.Load( HeaderSort.PREFAB_PATH ) as GameObject; break;
		case HEADER_TYPE.RACE_SELECT: prefab = Resources.Load( HeaderRaceSelect.PREFAB_PATH ) as GameObject; break;
		case HEADER_TYPE.RACE_SELECT_TUTORIAL: prefab = Resources.Load( HeaderRaceSelectTutorial.PREFAB_PATH ) as GameObject; break;
		case HEADER_TYPE.CARD_DETILE: prefab = Resources.Load( HeaderCardDetail.PREFAB_PATH ) as GameObject; break;
		}

		return prefab;
	}
}
