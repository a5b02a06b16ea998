/*
 * Drives the scripted tutorial from two asset-bundle tables. The step table has one row per step,
 * holding the dialog text, type, position, arrow, checkpoint flag and skip flag. The deck table
 * has one row of five card item ids per tutorial deck. initTutorial must run first: it requests
 * both tables, and requestSuccess sets isInit once both have arrived, after which startTutorial or
 * replayTutorial can begin. The step counter tutorialIdx is advanced by addIdx, and the
 * properties, createDialog and changeNextPhase all read the current row or range. Normal runs save
 * progress at checkpoint rows; replays skip flagged rows and save nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ServerDataDefine;

public class TutorialCtrl : SingletonMonoBehaviour<TutorialCtrl> {

	private const string TUTORIAL_DB_ASSET_NAME 		= "db_db_tutorial";
	private const string TUTORIAL_DECK_DB_ASSET_NAME	= "db_db_tutorial_deck";
	/// <summary>
	/// Number of tables that loadDb requests; requestSuccess compares its load count with this to
	/// set mIsInit.
	/// </summary>
	private const int DB_MAX	= 2;

	/// <summary>
	/// Cast straight from column 2 of a step row, so the member order must match the stored
	/// integers.
	/// </summary>
	public enum DIALOG_POSITION
	{
		TOP,
		CENTER,
		BOTTOM,
		TOP2,
		TOP3,
		BOTTOM2,
	}
	
	/// <summary>
	/// Cast from column 1 of a step row, so the member order must match the stored integers, and
	/// each member needs an entry in DIALOG_PATH_DIC.
	/// </summary>
	public enum DIALOG_TYPE
	{
		NONE,
		NEXT,
		OK,
		REVIEW,
		INPUT_PLAYERNAME,
		OK_L,
		BLANK,
		NOT_TAP,
	}
	
	// ホームのチュートリアル番号
	public static class Index
	{
		public const int Home		= 96;
		public const int HomeDeck	= 97;
		public const int CardLv		= 98;
		public const int CardDetail	= 99;
		public const int Race		= 100;
	}
	
	/// <summary>
	/// Current step, used as the row index for every step-table lookup below.
	/// </summary>
	public int tutorialIdx;
	private CDb mTutorialDb;
	private CDb mTutorialDeckDb;
	private bool mIsInit;
	private bool mIsReplay;
	/// <summary>
	/// Counts table callbacks since the last loadDb; a count of two means both tables are loaded.
	/// </summary>
	private int mDbLoadCnt;
	
	private List< Deck > mDeckList;

	/// <summary>
	/// Prefab path for each dialog type; NONE maps to an empty path, but createDialog returns
	/// before looking it up.
	/// </summary>
	private readonly Dictionary< DIALOG_TYPE, string > DIALOG_PATH_DIC = new Dictionary< DIALOG_TYPE, string >{
		{ DIALOG_TYPE.NONE, string.Empty }
		,{ DIALOG_TYPE.NEXT, "Prefabs/Tutorial/Dialog/NextTutorialWindow" }
		,{ DIALOG_TYPE.OK, "Prefabs/Tutorial/Dialog/OkTutorialDialog" }
		,{ DIALOG_TYPE.REVIEW, "Prefabs/Tutorial/Dialog/ReviewTutorialDialog" }
		,{ DIALOG_TYPE.INPUT_PLAYERNAME, "Prefabs/Tutorial/Dialog/InputPlayerNameDialog" }
		,{ DIALOG_TYPE.OK_L, "Prefabs/Tutorial/Dialog/OkTutorialLDialog" }
		,{ DIALOG_TYPE.BLANK, "Prefabs/Tutorial/Dialog/TutorialWindow" }
		,{ DIALOG_TYPE.NOT_TAP, "Prefabs/Tutorial/Dialog/NotTapTutorialWindow" }
	};

	public string body
	{
		get
		{
			return getBody( tutorialIdx );
		}
	}

	public DIALOG_TYPE dialogType
	{
		get
		{
			return getDialogType( tutorialIdx );
		}
	}

	public DIALOG_POSITION dialogPosition
	{
		get
		{
			return getDialogPosition( tutorialIdx );
		}
	}
	
	public string arrowSuffix
	{
		get
		{
			return getArrowSuffix( tutorialIdx );
		}
	}
	
	public bool isCheckPoint
	{
		get
		{
			return getIsCheckPoint( tutorialIdx );
		}
	}
	
	public bool isSkip
	{
		get
		{
			return getIsSkip( tutorialIdx );
		}
	}
	
	/// <summary>
	/// Steps 103 and 104 end the tutorial; addIdx stops advancing once either one is reached.
	/// </summary>
	public bool isFinish
	{
		get
		{
			return ( tutorialIdx == 103 || tutorialIdx == 104 );
		}
	}
	
	public int raceId
	{
		get
		{
			// Steps from 58 on use the second race id, e.g. step 60 gives 10002 and step 10 gives
			// 10001.
			if ( tutorialIdx >= 58 ) {
				return 10002;
			}
			return 10001;
		}
	}
	
	public int userLevel
	{
		get
		{
			// Level goes 1, 2, 3 at the same thresholds that raceId and userExp use (58 and 96).
			int returnLv = 1;
			if ( tutorialIdx >= 96 ) {
				return 3;
			}
			if ( tutorialIdx >= 58 ) {
				returnLv = 2;
			}
			return returnLv;
		}
	}
	
	public int userExp
	{
		get
		{
			// From step 96 this is getExp for level 3 plus 2; from step 58 it is getExp for level
			// 2; before step 58 it is 0.
			int returnExp = 0;
			if ( tutorialIdx >= 96 ) {
				return (SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp( userLevel ) + 2);
			}
			if ( tutorialIdx >= 58 ) {
				returnExp = (SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstUserExperienceAll.getExp( userLevel ));
			}
			return returnExp;
		}
	}
	
	public int userDeckIdx
	{
		get
		{
			int returnNum = 0;
			// Reports deck index 1 from step 96 on, otherwise 0.
			if ( tutorialIdx >= 96 ) {
				return 1;
			}
			return returnNum;
		}
	}
	
	public bool isInit{
		get{
			return mIsInit;
		}
	}
	public bool isRePlay{
		get{
			return mIsReplay;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		tutorialIdx = 0;
		mDbLoadCnt = 0;
		mIsInit = false;
		mIsReplay = false;
		
		mDeckList = null;
		mTutorialDb = null;
		mTutorialDeckDb = null;
	}
	
	public void initTutorial()
	{
		tutorialIdx = 0;
		mDbLoadCnt = 0;
		mIsReplay = false;
		// Cleared so that isInit reads false until both reloaded tables have arrived.
		mIsInit = false;
		
		loadDb();
	}
	
	public void startTutorial()
	{
		// Does nothing until both tables are loaded, since createDeck and the step properties read
		// them.
		if( !mIsInit ){
			return;
		}
		tutorialIdx = 0;
		mIsReplay = false;
		
		createDeck();

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setCurrentRaceId( SingletonMonoBehaviour<TutorialCtrl>.Instance.raceId );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx( 0 );

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial = true;
	}
	
	public void replayTutorial()
	{
		if( !mIsInit ){
			return;
		}
		// A replay begins at step 3 instead of 0 and is flagged, so that addIdx skips flagged rows
		// and saves no checkpoints.
		tutorialIdx = 3;
		mIsReplay = true;
		
		createDeck();
		
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.setCurrentRaceId( SingletonMonoBehaviour<TutorialCtrl>.Instance.raceId );
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.setCurrentDeckIdx( 0 );

		SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial = true;
	}
	
	public int addIdx()
	{
		// At a finish step, the index is returned unchanged.
		if( !isFinish )
		{
			tutorialIdx++;
			
			if( mIsReplay )
			{
				// Advances past every row whose skip column is 1; e.g. if rows 11 and 12 are
				// flagged, an index of 10 becomes 13.
				while( isSkip )
				{
					tutorialIdx++;
				}
			}
			else
			{
				// プレビュー以外チェックポイントを解析したら保存
				saveCheckPoint();
			}
		}
		return tutorialIdx;
	}
	
	/// <summary>
	/// ダイアログを作成
	/// </summary>
	public int createDialog()
	{
		// Returns -1 without creating anything when the step has no dialog; otherwise it returns
		// the registered dialog key.
		if( dialogType == DIALOG_TYPE.NONE )
		{
			return -1;
		}

		string path = DIALOG_PATH_DIC[ dialogType ];

		int key = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog( path );
		FrameWindow dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<FrameWindow>( key );
		
		// BLANK dialogs show no text, so the step's body is not assigned to them.
		if( dialogType != DIALOG_TYPE.BLANK )
		{
			dialog.body = body;
		}
		
		// Only these window types get a position and an arrow; REVIEW and INPUT_PLAYERNAME keep
		// their prefab layout.
		switch( dialogType )
		{
		case DIALOG_TYPE.NEXT:
		case DIALOG_TYPE.OK:
		case DIALOG_TYPE.OK_L:
		case DIALOG_TYPE.BLANK:
		case DIALOG_TYPE.NOT_TAP:
			TutorialWindow window = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<TutorialWindow>( key );
			window.setPositionType( dialogPosition );
			window.attachArrow( arrowSuffix );
			break;
		}
		
		return key;
	}
	
	/// <summary>
	/// 現在のチェックポイントを保存
	/// </summary>
	public void saveCheckPoint()
	{
		//バックグラウンドでも、JSON保存できていれば、強制的にチュートリアル番号をあげて通信する。
		if ( isCheckPoint && SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save() ) {
			// Reached only on checkpoint rows where the local save returned true, so the server
			// update always follows a successful local save.
			SingletonMonoBehaviour<NetworkCtrl>.Instance.player_tutorial_update( null, tutorialIdx );
		} else {
		}
	}
	
	public void changeNextPhase()
	{
		// Steps 0 to 5 always go to the opening phase. Later steps set the race id for the current
		// step, then pick a home-scene phase from the exact step number, falling back to the
		// tutorial race list.
		if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx > 5 )
		{
			SingletonMonoBehaviour<DataFrameCtrl>.Instance.setCurrentRaceId( SingletonMonoBehaviour<TutorialCtrl>.Instance.raceId );
			// レースが終わった時にサーバーに送りたいお題がある時
			if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 56 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 57 ) {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "RaceResultResultPhase" );
			}
			// レースが終わった時にサーバーに送りたいお題がある時
			else if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 59 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 60 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 94 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 95 ) {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "RaceResultResultPhase" );
			}
			// レースが終わった時にサーバーに送りたいお題がある時
			else if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 61 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 62 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 63 ) {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "RaceSelectTeamEditPhase" );
			}
			// チーム編成が終わった時にサーバーに送りたいお題がある時
			else if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 96 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 97 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 99 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 103 ||
				SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 104 ) {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "HomePhase" );
			}
			// チーム編成が終わった時にサーバーに送りたいお題がある時
			else if ( SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 100 || SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 101 ) {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "CampainBeginnerListPhase" );
			}
			else {
				SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "RaceSelectTutorialRaceListPhase" );
			}
		}
		else
		{
			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.changeScene( HomeManager.SCENE_NAME, "TutorialOpeningPhase" );
		}
	}
	
	private void createDeck()
	{
		// Any earlier list is discarded, so each start or replay rebuilds the decks from the
		// table.
		if( mDeckList != null )
		{
			mDeckList.Clear();
			mDeckList = null;
		}
		
		mDeckList = new List<Deck>();
		
		// One parameter map is reused for every card; the fields that vary are overwritten before
		// each CardBag is built from it.
		Dictionary< string, object > param = new Dictionary< string, object >() {
			{ "item_id", 0 },
			{ "level", 1 },
			{ "exp", 0 },
			{ "attack", 0 },
			{ "stamina", 0 },
			{ "assist_skill_lv", 0 },
			{ "card_idx", 0 }
		};
		
		
		// One deck per deck-table row. Each deck is copied from the player's deck at the same
		// index and then filled with the item ids in columns 0 to 4.
		int max = mTutorialDeckDb.count;
		for ( int try_cnt=0; try_cnt<max; try_cnt++ )
		{
			Deck copyDeck = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck( try_cnt );
			mDeckList.Add( new Deck( copyDeck ) );
			
			//create Card Bags
			for ( int card_cnt=0; card_cnt<5; card_cnt++ )
			{
				int itemId = mTutorialDeckDb.getInt( try_cnt, card_cnt );
				MstItemCard mi = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData( itemId );
				
				param["item_id"]		= itemId;
				param["attack"]			= mi.attack;
				param["stamina"]		= mi.stamina;
				param["assist_skill_lv"]= (mi.have_assist_skill)?1:0;
				// Card index is max*deck+slot; e.g. with 3 rows, deck 1 slot 2 gets 5.
				param["card_idx"]		= max*try_cnt+card_cnt;
				
				CardBag card = new CardBag( param );
				
				mDeckList[try_cnt].setCard( card_cnt, card );
			}
			
			mDeckList[try_cnt].dump( true );
		}
	}
	
	/// <summary>
	/// Step-table columns: 0 body, 1 dialog type, 2 position, 3 arrow suffix, 4 checkpoint flag, 5
	/// skip flag.
	/// </summary>
	public string getBody( int idx )
	{
		return mTutorialDb.getStr( idx, 0 );
	}
	
	public DIALOG_TYPE getDialogType( int idx )
	{
		return (DIALOG_TYPE)mTutorialDb.getInt( idx, 1 );
	}
	
	public DIALOG_POSITION getDialogPosition( int idx )
	{
		return (DIALOG_POSITION)mTutorialDb.getInt( idx, 2 );
	}
	
	public string getArrowSuffix( int idx )
	{
		return mTutorialDb.getStr( idx, 3 );
	}
	
	public bool getIsCheckPoint( int idx )
	{
		return( mTutorialDb.getInt( idx, 4 ) == 1 );
	}
	
	public bool getIsSkip( int idx )
	{
		return( mTutorialDb.getInt( idx, 5 ) == 1 );
	}
	
	/// <summary>
	/// order is the column in the deck row, 0 to 4 for the five cards.
	/// </summary>
	public int getDeckItemId( int deck_idx, int order )
	{
		return mTutorialDeckDb.getInt( deck_idx, 0+order );
	}
	
	public List< Deck > getDeckList()
	{
		return mDeckList;
	}
	
	public Deck getDeck( int deck_idx )
	{
		return mDeckList[ deck_idx ];
	}
	
	/// <summary>
	/// DBの読み込み
	/// </summary>
	private void loadDb() 
	{
		mDbLoadCnt = 0;
		
		// A table that is already loaded has its bundle unloaded first, so the reload starts from
		// nothing.
		if( mTutorialDb != null )
		{
			SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( TUTORIAL_DB_ASSET_NAME );
			mTutorialDb = null;
		}

		if( mTutorialDeckDb != null )
		{
			SingletonMonoBehaviour<AssetCtrl>.Instance.unloadAssetBundle( TUTORIAL_DECK_DB_ASSET_NAME );
			mTutorialDeckDb = null;
		}
		
		// Both requests share requestSuccess, which tells them apart by file name.
		SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( requestSuccess, TUTORIAL_DB_ASSET_NAME, true );
		SingletonMonoBehaviour<AssetCtrl>.Instance.loadAssetBundle( requestSuccess, TUTORIAL_DECK_DB_ASSET_NAME, true );
	}
	
	private void requestSuccess( AssetData data )
	{
		// Unsubscribes from this asset's success callback before handling it.
		data.callbackSuccess -= requestSuccess;
		
		if( TUTORIAL_DB_ASSET_NAME.CompareTo( data.fileName ) == 0 )
		{
			TextAsset textAsset = data.mainAssetObject as TextAsset;
			mTutorialDb = new CDb( textAsset.bytes, CDb.CryptKind.None );
		}
		else if( TUTORIAL_DECK_DB_ASSET_NAME.CompareTo( data.fileName ) == 0 )
		{
			TextAsset textAsset = data.mainAssetObject as TextAsset;
			mTutorialDeckDb = new CDb( textAsset.bytes, CDb.CryptKind.None );
		}
		// The count rises on every callback, including one whose file name matches neither table.
		mDbLoadCnt++;
		
		
		// mIsInit turns true only on the callback that brings the count to DB_MAX.
		mIsInit = ( ( mDbLoadCnt == DB_MAX ) ? true: false );
	}
	
}
