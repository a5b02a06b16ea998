/*
 * Runs the home screen as a phase: it collects the UI tweens and buttons, fetches home info and
 * the present list from the server, fills the deck panel, race carousel and badges from those
 * responses, and plays the entry slide-in. The network success callbacks store their results in
 * fields (race list, present list, beginner count, notice flag), and startPhase and updateHomeInfo
 * read those fields only after isRequestApi turns false. Button presses arrive in receiver as
 * event strings. Each one switches phase, pages the race carousel, or opens a life-charge, bonus
 * or tutorial dialog, and the dialog ids are kept in fields so exitPhase can play them out and
 * release them. The same data is fetched again when the app regains focus after more than 300
 * seconds.
 */
using UnityEngine;
using System.Collections;
using Cymemex.Server.Response;
using System.Collections.Generic;

public class HomePhase : BaseHomePhase {
    public const string PHASE_NAME = "HomePhase";       //!< フェーズ名.
    private      const string CARD_HEADER_NAME = "Card_";   //!< カードのヘッダー名.

    public      const string EVENT_BT_BEGINNER   = "HomePhase_EventBtBeginner";
    public      const string EVENT_BT_NEWS       = "HomePhase_EventBtNews";
    public      const string EVENT_BT_PRESENT    = "HomePhase_EventBtPresent";
    public      const string EVENT_BT_INFO       = "HomePhase_EventBtInfo";

    private     const string DLG_BT_LOW_LIFE_POINT_MAX_OK = "DialogLowLifePointMaxOk";    //!< 最大体力が足りない場合のOKボタン
    private     const string BONUS_DIALOG_CLOSE_BT        = "bonus_dialog_close_bt";       //!< ボーナスダイアログの閉じるボタン

    /// <summary>
    /// Compared against differences of Time.realtimeSinceStartup in OnApplicationFocus; e.g. a last
    /// update at 100 s and regained focus at 450 s gives 350 &gt; 300, so a refresh starts.
    /// </summary>
    private     const int HOME_INFO_UPDATE_DURATION = 300;      //!< ホーム情報更新の持続時間（秒）

    /// <summary>
    /// Slide tweens from both the shared header and this phase; entry and exit each wait until none
    /// of them reports isPlay.
    /// </summary>
    private     List<BaseUiTween>               mUiSlideList;
    private     HomeDeckPanelCtrl               mHomeDeckPanelCtrl;
    private     HomeRaceInfoPanelCtrl           mHomeRaceInfoPanelCtrl;
    /// <summary>
    /// Filled by requestPlayerGetPresentListSuccess; the present badge reads its Count, so the list
    /// request must have completed first.
    /// </summary>
    private     List<Present>                   mPresentList;
    /// <summary>
    /// Rebuilt as four entries by each home info response; raceBtSelect indexes it with the race
    /// button's intVal.
    /// </summary>
    private     List<RecentRaceInfo>            mRecentRaceInfoList;
    /// <summary>
    /// Index of the last pressed race button, kept so the life-charge dialog buttons can retry the
    /// same race after recovering points.
    /// </summary>
    private     int                             mSelectRaceBtIdx = -1;
    /// <summary>
    /// Taken from the home info response; zero hides the beginner button entirely.
    /// </summary>
    private     int                             mBeginnerClearNum;

    /// <summary>
    /// Id of whichever dialog raceBtSelect last registered, either the max-point error dialog or
    /// the life-charge dialog; both are closed through this one id.
    /// </summary>
    private int mLifeChargeDialogId;     //体力不足時のダイアログ.
    private int mBonusDialogIdx;         //ボーナスダイアログ.
    private int mTutorialDialogIdx;      //チュートリアル用のダイアログ.
    private bool mPublicNoticeAvailable;    //!< 今日初回のログインであるか
    /// <summary>
    /// Written when startPhase begins and again on each home info response.
    /// </summary>
    private float mHomeInfoLastUpdateTime;      //!< ホーム情報の最終更新時間（ゲーム開始時からの秒）
    /**
     * コンストラクタ.
     */
    public HomePhase() {
    }


    /**
     * フェイズを開始する.
     * コルーチンが終了するとフェイズ開始完了となる.
     */
    public override IEnumerator initPhase() {

        mPublicNoticeAvailable = false;

        // Header tweens are gathered too, so the shared header slides in and out together with the
        // home screen.
        mUiSlideList = new List<BaseUiTween>();
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(transform.GetComponentsInChildren<BaseUiTween>());

        mHomeDeckPanelCtrl = transform.GetComponentInChildren<HomeDeckPanelCtrl>();
        mHomeRaceInfoPanelCtrl = transform.GetComponentInChildren<HomeRaceInfoPanelCtrl>();

        // Each button gets its event string so receiver can tell presses apart by strVal.
        Util.setCtrlObjectParam(Util.findChildRecursion(transform, "bt_beginner"), 0, EVENT_BT_BEGINNER);
        Util.setCtrlObjectParam(Util.findChildRecursion(transform, "bt_news"),     0, EVENT_BT_NEWS);
        Util.setCtrlObjectParam(Util.findChildRecursion(transform, "bt_present"),  0, EVENT_BT_PRESENT);
        Util.setCtrlObjectParam(Util.findChildRecursion(transform, "bt_info"),     0, EVENT_BT_INFO);

        // -1 means no tutorial dialog is open; nextTutorial relies on this to skip closing a
        // previous one.
        mTutorialDialogIdx = -1;

        // 初期化コルーチンを開始.
        yield return StartCoroutine(base.initPhase());
    }



    /**
     * フェイズを開始する.
     * コルーチンが終了するとフェイズ開始完了となる.
     */
    public override IEnumerator startPhase() {
        // Resets the 300-second refresh window counted in OnApplicationFocus.
        mHomeInfoLastUpdateTime = Time.realtimeSinceStartup;       //ホーム情報更新時間を更新

        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.setVisibleBanner(true);
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.HOME, CommonUiHeaderCtrl.CAPTION_TYPE.NONE);

        // Both requests run together; their success callbacks fill mRecentRaceInfoList,
        // mBeginnerClearNum and mPresentList, which the code below reads only once isRequestApi
        // reports nothing pending.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_home_info(requestPlayerGetHomeInfoSuccess);
        SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_present_list(requestPlayerGetPresentListSuccess);

        while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
            yield return null;
        }

        HeaderHome header_window =
            (HeaderHome)SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(
                CommonUiHeaderCtrl.HEADER_TYPE.HOME);
        // Refreshed after the home info callback has stored the new player data through
        // updatePlayer.
        header_window.updateInfo();

        // In these two tutorial steps the deck shown comes from TutorialCtrl instead of the
        // player's saved deck, and the next tutorial dialog opens before the entry animation.
        if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.Home ||
            SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.CardDetail) {
            // チュートリアル。チュートリアル用のデッキを表示する。

            mHomeDeckPanelCtrl.init(SingletonMonoBehaviour<TutorialCtrl>.Instance.getDeck(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.current_deck_idx));

            yield return StartCoroutine(nextTutorial());
        } else {
            // 通常挙動。
            var deck_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDeck(SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.current_deck_idx);
            mHomeDeckPanelCtrl.init(deck_data);
        }

        setBeginnerBadgeNumber(mBeginnerClearNum);
        // ニュース
        setNewsBadgeNumber(SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList.Count);
        // プレゼント
        setPresentBadgeNumber(mPresentList.Count);
        // Starts the race carousel at page 0 with the four race entries.
        mHomeRaceInfoPanelCtrl.init(mRecentRaceInfoList.ToArray(), 0);

        // BGM開始.
        SingletonMonoBehaviour<SoundCtrl>.Instance.playBgm(SoundDefine.SOUND_ID.BGM02, false);

        // 入場演出再生開始.
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();
        // All tweens start together; the loop below yields each frame until FindIndex finds none
        // still playing.
        mUiSlideList.ForEach(x => x.playIn());

        // 入場演出終了待ち.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0) {
            yield return null;
        }


        // 開始コルーチンを実行.
        yield return StartCoroutine(base.startPhase());
    }



    /**
     * フェイズを終了する.
     * コルーチンが終了するとフェイズ終了完了となる.
     */
    public override IEnumerator exitPhase() {
        // The wait below covers these dialog animations as well as the tweens, so the dialogs are
        // released only after everything has stopped.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mLifeChargeDialogId);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mBonusDialogIdx);

        // 退場演出再生開始.
        mUiSlideList.ForEach(x => x.playOut());

        // 退場演出終了待ち.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 ||
              SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
            yield return null;
        }
        // Released after the wait so the dialogs are not removed mid-animation.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mLifeChargeDialogId);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mBonusDialogIdx);

        // 終了コルーチンを実行.
        yield return StartCoroutine(base.exitPhase());
    }

    /// <summary>
    /// 次のチュートリアルを開始する。
    /// </summary>
    /// <returns>The tutorial.</returns>
    private IEnumerator nextTutorial() {
        // createDialog returns -1 when there is no next dialog; the branches below close the old
        // one, open the new one, close then open in that order, or do nothing when both are -1.
        var prevDialogIdx = mTutorialDialogIdx;
        mTutorialDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();

        if (mTutorialDialogIdx == -1) {
            if (prevDialogIdx != -1) {
                // prev 閉じるだけ。
                yield return StartCoroutine(playInOutDialog(prevDialogIdx, false));
            }
        } else {
            if (prevDialogIdx != -1) {
                // prev 閉じる & next 開く。
                yield return StartCoroutine(playInOutDialog(prevDialogIdx, true));
                yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, false));
            } else {
                // next 開くだけ。
                yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, false));
            }
        }

        // Advances the tutorial index whether or not a dialog was shown.
        SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
    }

    /// <summary>
    /// Blocks touch on the current manager while the dialog animates, so no other button press is
    /// handled mid-transition; touch comes back only when isPlayDialog reports this dialog done.
    /// </summary>
    private IEnumerator playInOutDialog(int dialog_idx, bool is_out) {
        // タッチ禁止.
        SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();

        if (is_out) {
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx, false);
        } else {
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx, false);
        }

        // Dialog消す.
        while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(dialog_idx)) {
            yield return null;
        }

        // タッチ許可.
        SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();
    }



    /**
     *  受け取り.
     */
    public override IEnumerator receiver(GameObject obj) {
        // strVal holds the event string set by setCtrlObjectParam or the dialog button setters;
        // intVal carries extras such as the race button index.
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;

        switch (ctrl.strVal) {
        case EVENT_BT_BEGINNER:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            // During the Race tutorial step the tutorial dialog is played out before the phase
            // changes.
            if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.Race) {
                yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, true));
            }

            manager.changePhase("CampainBeginnerListPhase");
            break;

        case EVENT_BT_NEWS:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            manager.changePhase("NewsListPhase");
            break;

        case EVENT_BT_PRESENT:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            manager.changePhase("PresentListPhase");
            break;

        case EVENT_BT_INFO:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("announce");
            break;

        // カード表示.
        case "HomeCardIconCtrl_EventCardIcon":
            // Only a hold opens card detail; a plain tap on a card icon does nothing here.
            if (ctrl.isHold) {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_02);

                HomeCardIconCtrl card_icon_ctrl 
                    = obj.GetComponent<HomeCardIconCtrl>();
                CardDetailPhase.setDetailCard(card_icon_ctrl.cardBag);

                if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.CardLv) {
                    // TutorialCtrl.Index.CardDetail に進めます。
                    yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, true));
                }

                manager.changePhase("CardDetailPhase");
            }
            break;

        // レースへ
        case "HomeRaceInfoPanelCtrl_EventBtRace":
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            // Stored so the life-charge buttons can call raceBtSelect again with the same index.
            mSelectRaceBtIdx = ctrl.intVal;
            raceBtSelect(mSelectRaceBtIdx);
            break;

        // レース カルーセル左へ
        case "HomeRaceInfoPanelCtrl_EventBtArrowLeft":
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            mHomeRaceInfoPanelCtrl.changePageLeft();
            break;

        // レース カルーセル右へ
        case "HomeRaceInfoPanelCtrl_EventBtArrowRight":
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            mHomeRaceInfoPanelCtrl.changePageRight();
            break;

        // ダイアログ：ライフチャージ：閉じる
        case "LifeChangeDialog_EventButtonClose":
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mLifeChargeDialogId);
            break;

        // ダイアログ：ライフチャージ：回復アイテム消費
        case "LifeChangeDialog_EventButtonUseItemTicket":
            // Closes the dialog, requests recovery with true, waits for the response to update
            // player data, then re-runs raceBtSelect, which opens a dialog again if points are
            // still short.
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mLifeChargeDialogId);

            SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, true);

            while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
                yield return null;
            }

            raceBtSelect(mSelectRaceBtIdx);
            break;

        // ダイアログ：ライフチャージ：LifeCredit消費
        case "LifeChangeDialog_EventButtonUseLifeCredit":
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            // With no charge_race_point left, the press sends the player to the shop instead of
            // requesting recovery.
            if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point > 0) {
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mLifeChargeDialogId);

                SingletonMonoBehaviour<NetworkCtrl>.Instance.race_recover_race_point(requestRaceRecoverRacePointSuccess, false);

                while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
                    yield return null;
                }

                raceBtSelect(mSelectRaceBtIdx);
            } else {
                manager.changePhase("ShopPhase");
            }
            break;

        // ダイアログ：最大体力が足りない場合のOKボタン
        case (DLG_BT_LOW_LIFE_POINT_MAX_OK):
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mLifeChargeDialogId);
			break;

        // ボーナスダイアログ：閉じるボタン
        case BONUS_DIALOG_CLOSE_BT:
            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
            // Presses are ignored while any dialog is still animating, which keeps procBonusGet's
            // wait loops in step.
            if ( !SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog() ) {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mBonusDialogIdx);
            }
            break;

        // ダイアログ：OKボタン：チュートリアル用.
        case "dlg_bt_ok":
            // Ignored while a dialog animates, so one press cannot advance the tutorial twice.
            if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
                break;
            }

            SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

            // HomeDeck moves on to the next tutorial dialog, Race leaves for the beginner list,
            // and other steps only play the sound.
            if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.HomeDeck) {
                yield return StartCoroutine(nextTutorial());
            }
            else if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == TutorialCtrl.Index.Race) {
                manager.changePhase("CampainBeginnerListPhase");
            }
            break;

        default:
            // Events not handled here fall through to the base phase.
            yield return StartCoroutine(base.receiver(obj));
            break;
        }
    }





    /**
     * レースボタン選択.
     */
    private void raceBtSelect(int select_race_bt_idx) {
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
        // The index must lie within the four entries built by the home info response.
        RecentRaceInfo recent_info1 = mRecentRaceInfoList[select_race_bt_idx];

        // レースそのものがない場合
        if (recent_info1.race_id < 0) {
            manager.changePhase("RaceSelectNormalRaceListPhase");
            return;
        }

        // The master data for the race supplies its race_point cost, compared below.
        MstRace mst_race =
            SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceAll.getData(recent_info1.race_id);

        switch (select_race_bt_idx) {
        case ((int)MstRace.RACE_CATEGORY_TYPE.MAIN):
            // Maximum points are checked before current points. Example: max 30, current 10, cost
            // 20 passes the first test (30 ≥ 20) and fails the second (10 < 20), so the
            // life-charge dialog opens; with max 15 the error dialog opens instead, since recovery
            // could never reach 20.
            if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.race_point_max < mst_race.race_point &&
                select_race_bt_idx == (int)MstRace.RACE_CATEGORY_TYPE.MAIN) {
                // 体力チャージダイアログ
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mLifeChargeDialogId);
                // The previous dialog under this id is released first, then the id is replaced by
                // the new registration.
                mLifeChargeDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
                OkDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mLifeChargeDialogId);
                dialog.setDialogData(DB_DIALOG.RACE_POINT_MAX_LOW_ERROR);       //最大HPが足りない場合
                // The OK button sends DLG_BT_LOW_LIFE_POINT_MAX_OK back into receiver, which only
                // plays the dialog out.
                dialog.setCtrlTypeOkBt(0, DLG_BT_LOW_LIFE_POINT_MAX_OK);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mLifeChargeDialogId);
           
            } else  if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.race_point < mst_race.race_point) {
                // 体力チャージダイアログ
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mLifeChargeDialogId);
                mLifeChargeDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/LifeChargeDialog");
                LifeChargeDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<LifeChargeDialog>(mLifeChargeDialogId);

                // ダイアログの中身を初期化.
                dialog.init(
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.race_point,
                    mst_race.race_point,
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_num,
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point,
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.ticket_item.item_id,          //レース回復チケット.
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.charge_race_point_item.item_id //回復チケット.
                );

                // ダイアログ：表示.
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mLifeChargeDialogId);

            } else {
                // 通常ボレースリスト.
                RaceSelectRaceListBasePhase.currentRaceType = MstRace.RACE_TYPE.NOMAL;
                // With enough points the race id is stored for the following phases and the friend
                // list opens.
                SingletonMonoBehaviour<DataFrameCtrl>.Instance.setCurrentRaceId(recent_info1.race_id);
                manager.changePhase("RaceSelectFriendListPhase");
            }
            break;
        // The other categories open their list phases without a point check.
        case ((int)MstRace.RACE_CATEGORY_TYPE.EVENT):
            manager.changePhase("RaceSelectEventRaceListPhase");
            break;
        case ((int)MstRace.RACE_CATEGORY_TYPE.DAILY):
            manager.changePhase("RaceSelectWeekRaceListPhase");
            break;
        case ((int)MstRace.RACE_CATEGORY_TYPE.TOKOJILUCK):
            manager.changePhase("RaceSelectNormalRaceListPhase");
            break;
        }
    }

    /// <summary>
    /// 報酬ダイアログ表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator procBonusGet(List<Bonus> bonus_list) {
        // ホーム入場演出が終わるまで待つ

        while (isFinishEntryAnime == false) {
            yield return null;
        }

        // Started from the home info callback, so it first waits for the entry animation; one
        // dialog is registered and reused for every bonus, shown one after another.
        mBonusDialogIdx = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/InScrollWindow");
        InScrollWindow dialog = 
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<InScrollWindow>(mBonusDialogIdx);

        // Each bonus refills caption, body and item list, then waits until the player closes it
        // before the next one is shown.
        foreach (Bonus bonus in bonus_list) {
            dialog.caption = bonus.result_caption;
            dialog.body = bonus.result_message;
            dialog.clearList();

            int idx = 0;
            foreach (var reward in bonus.bonus_reward_list) {
                GameObject itemObj = dialog.createItem();
                // Eight-digit zero padding, e.g. idx 3 gives "00000003", so the names compare in
                // the same order as the rewards.
                itemObj.gameObject.name = string.Format("{0:D8}", idx);

                var widget_ctrl = itemObj.GetComponent<WidgetCollectionCtrl>();
                widget_ctrl.setLabel("label_title", reward.title);

                var thumb = widget_ctrl.getSprite("sprite_thumb");
                AssetImage.attachAndLoad(thumb.gameObject, reward.filename_s,
                    AssetImage.LOAD_ANIME_SIZE.S_SIZE);
                
                ++idx;
            }

            dialog.resetScrollPosition();
            dialog.setDraggablePageForcus(0, false);
            
            // The no-button sends BONUS_DIALOG_CLOSE_BT to receiver, which plays the dialog out.
            dialog.setCtrlTypeNoBt(0, BONUS_DIALOG_CLOSE_BT);
            SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mBonusDialogIdx);

            // Waits first until the dialog counts as opened, then until its out animation stops;
            // one more frame passes before the dialog is reused.
            while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isInDialog (mBonusDialogIdx)) {
                yield return null;
            }
            while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog (mBonusDialogIdx)) {
                yield return null;
            }
            yield return null;
            
            
        }

        // After all bonuses the dialog is released, and the first-login notice opens if it was
        // flagged.
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mBonusDialogIdx);

        showPublicNotice();
    }

    private void showPublicNotice() {
        // The flag is cleared before opening, so each flag set by a home info response opens the
        // notice at most once.
        if (mPublicNoticeAvailable) {
            mPublicNoticeAvailable = false;
            SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("announce?is_first=1");
        }
    }

    /// <summary>
    /// ホーム情報更新
    /// </summary>
    private IEnumerator updateHomeInfo() {
        // Same fetch and redraw as startPhase, without the deck panel, tutorial, sound or entry
        // animation.
        SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_home_info(requestPlayerGetHomeInfoSuccess);
        SingletonMonoBehaviour<NetworkCtrl>.Instance.player_get_present_list(requestPlayerGetPresentListSuccess);

        while (SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi()) {
            yield return null;
        }

        HeaderHome header_window =
            (HeaderHome)SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(
                CommonUiHeaderCtrl.HEADER_TYPE.HOME);
        header_window.updateInfo();

        setBeginnerBadgeNumber(mBeginnerClearNum);
        // ニュース
        setNewsBadgeNumber(SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList.Count);
        // プレゼント
        setPresentBadgeNumber(mPresentList.Count);
        mHomeRaceInfoPanelCtrl.init(mRecentRaceInfoList.ToArray(), 0);
    }


    /// <summary>
    /// バッジ設定.
    /// </summary>
    /// <param name="num">数値</param>
    private void setBeginnerBadgeNumber(int num) {
        GameObject btObj = Util.findChildRecursion(transform, "bt_beginner");
        GameObject newsBadge = Util.findChildRecursion(btObj.transform, "BadgeNum");
        // Zero or less hides the whole beginner button, not only its badge.
        bool isVisible = num > 0;
        NGUITools.SetActive(btObj, isVisible);
        if (isVisible) {
            UILabel label = newsBadge.GetComponentInChildren<UILabel>();
            label.text = num.ToString();
        }
    }

    /// <summary>
    /// バッジ設定.
    /// </summary>
    /// <param name="num">数値</param>
    private void setNewsBadgeNumber(int num) {
        GameObject btObj = Util.findChildRecursion(transform, "bt_news");
        GameObject newsBadge = Util.findChildRecursion(btObj.transform, "BadgeNum");
        // The badge shows only when the news count held in DataFrameCtrl is above zero, and its
        // label shows that count.
        NGUITools.SetActive(newsBadge, SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList.Count > 0);
        if (SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList.Count > 0) {
            UILabel label = newsBadge.GetComponentInChildren<UILabel>();
            label.text = SingletonMonoBehaviour<DataFrameCtrl>.Instance.newsList.Count.ToString();
        }
    }

    private void setPresentBadgeNumber(int num) {
        GameObject btObj = Util.findChildRecursion(transform, "bt_present");
        GameObject newsBadge = Util.findChildRecursion(btObj.transform, "BadgeNum");
        // The badge count comes from mPresentList, so the present list response must have arrived
        // first.
        NGUITools.SetActive(newsBadge, mPresentList.Count > 0);
        if (mPresentList.Count > 0) {
            UILabel label = newsBadge.GetComponentInChildren<UILabel>();
            label.text = mPresentList.Count.ToString();
        }
    }

    private void OnApplicationFocus(bool focus) {
        // A refresh runs only when focus returns, outside the tutorial, with no request pending,
        // after init and the entry animation, and more than 300 seconds after the last update.
        bool willUpdateHomeInfo =
            focus &&
            !SingletonMonoBehaviour<DataFrameCtrl>.Instance.isTutorial &&
            !SingletonMonoBehaviour<NetworkCtrl>.Instance.isRequestApi() &&
            isFinishInit &&
            isFinishEntryAnime &&
            Time.realtimeSinceStartup - mHomeInfoLastUpdateTime > HOME_INFO_UPDATE_DURATION;

        if (willUpdateHomeInfo) {
            StartCoroutine(updateHomeInfo());
        }
    }

    //-----------------------------
    // プレイヤー情報を取得.
    //-----------------------------
    private void requestPlayerGetHomeInfoSuccess(RequestBase nobj) {
        DataFrameCtrl dataframe = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        // Each response key below is read unconditionally from the cast request.
        RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;

        dataframe.updatePlayer(request.response["player"] as System.Collections.IDictionary);
        dataframe.setNewsList(request.response["news_list"] as System.Collections.IList);
        // Four slots in order: main, event, daily, and a fourth built again from main_race_info.
        mRecentRaceInfoList = new List<RecentRaceInfo>();
        mRecentRaceInfoList.Add(new RecentRaceInfo(request.response["main_race_info"] as System.Collections.IDictionary));
        mRecentRaceInfoList.Add(new RecentRaceInfo(request.response["event_race_info"] as System.Collections.IDictionary));
        mRecentRaceInfoList.Add(new RecentRaceInfo(request.response["daily_race_info"] as System.Collections.IDictionary));
        mRecentRaceInfoList.Add(new RecentRaceInfo(request.response["main_race_info"] as System.Collections.IDictionary));

        var bonus_list = Cymemex.Server.Response.Data.createResponseDataList<Bonus>(request.response["bonus_list"] as System.Collections.IList);
        // bool.Parse accepts only "True" or "False" text, ignoring case; any other value throws.
        mPublicNoticeAvailable = bool.Parse(request.response["is_notice"].ToString());

        // When there are bonuses the notice waits until procBonusGet ends; otherwise it opens now.
        if (bonus_list.Count > 0) {
            StartCoroutine(procBonusGet(bonus_list));
        } else if (mPublicNoticeAvailable) {
            showPublicNotice();
        }

        mBeginnerClearNum = int.Parse(request.response["beginner_clear_num"].ToString());
        // Resets the refresh window checked in OnApplicationFocus.
        mHomeInfoLastUpdateTime = Time.realtimeSinceStartup;
    }


    //-----------------------------
    // プレゼントリストを取得.
    //-----------------------------
    private void requestPlayerGetPresentListSuccess(RequestBase nobj) {
        RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;

        // Replaces the whole list on every response.
        mPresentList = (List<Present>)Cymemex.Server.Response.Data.createResponseDataList<Present>(request.response["present_list"] as System.Collections.IList);
    }


    //------------------------------
    // レースポイント回復
    //------------------------------
    private void requestRaceRecoverRacePointSuccess(RequestBase nobj) {
        RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
        // Only player data is updated; the caller then re-runs raceBtSelect to check the points
        // again.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.updatePlayer(request.response["player"] as System.Collections.IDictionary);
    }



}
