/*
 * Keeps the game's master-data tables, player, card, deck, friend and race-result state in one
 * singleton, and moves master data between the server, encrypted local files and in-memory tables.
 * The coroutine started in Awake is a state machine polled once per frame on mMstUpdateStep. The
 * startCheck/startDownload/startRead methods only set the process type and first step when the
 * machine is IDLE. Network callbacks then advance the step: the hash reply builds the download
 * queue, each data reply writes one file and pops the queue, and READ_DATA decrypts every file
 * into the Mst tables. Player-side request methods hand callbacks to NetworkCtrl that replace the
 * matching cached lists.
 */
using MsgPack;
using Cymemex.Server.Response;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DataFrameCtrl : SingletonMonoBehaviour<DataFrameCtrl>
{
    public const string SPRINTER_COLOR = "0066ff";
    public const string CLIMBER_COLOR = "ff0000";
    public const string ALLROUNDER_COLOR = "119900";

    public const string TEXT_COLOR_DEFAULT = "ffffff";
    public const string TEXT_COLOR_WARNING = "ffff00";
    public const string TEXT_COLOR_UNIT = "ffaa00";

    /// <summary>
    /// Default sort orders used for the card bag and for the friend list.
    /// </summary>
    public const SortDialog.SORT_TYPE DEFAULT_CARD_SORT_TYPE = SortDialog.SORT_TYPE.TYPE_LOW;
    public const SortDialog.SORT_TYPE DEFAULT_FRIEND_SORT_TYPE = SortDialog.SORT_TYPE.CARD_LEVEL_HIGH;

    // ダイアログDBの行 / 列
    public static class DIALOG_ID
    {
        /// <summary>
        /// Row indices into the dialog DB loaded by loadDialogDb; pass them with a DIALOG_STR
        /// column to getDialogStrVal or getDialogIntVal.
        /// </summary>
        public const int PAYMENT = DB_DIALOG.SHOP_PURCHASE_REQUEST;
        public const int PAYMENT_RETRY = DB_DIALOG.SHOP_PURCHASE_FAILED;
        public const int PAYMENT_NOP = DB_DIALOG.SHOP_PURCHASE_OFF_ANDROID;
    }
    public static class DIALOG_STR
    {
        public const int CAPTION = DB_DIALOG.CAPTION;
        public const int BODY = DB_DIALOG.BODY;
    }

    /// <summary>
    /// Null until requestSuccess builds it from the dialog asset bundle, and set back to null while
    /// loadDialogDb reloads it.
    /// </summary>
    private CDb mDialogDb;
    private string mDeviceId;

    public string deviceId { get { return mDeviceId; } }

    /// <summary>
    /// Current step of the master-data state machine polled by updateMstData; IDLE means no master
    /// work is in progress.
    /// </summary>
    private MST_UPDATE_STEP mMstUpdateStep;
    /// <summary>
    /// Chooses what happens once the hash reply arrives: stop after counting, download the queue,
    /// or read the local files.
    /// </summary>
    private MST_PROC_TYPE mMstProcType;
    /// <summary>
    /// Queue of master data types to download; the head is always the type currently being
    /// requested, and requestMasterDataSuccess removes it.
    /// </summary>
    private List<MstData.DATA_TYPE> mDownloadMstDataList;
    /// <summary>
    /// Counts files that failed to load or failed the hash check during the last READ_DATA pass;
    /// reset by startReadMstData.
    /// </summary>
    private int mMstDataReadFailedCount;

    public MstItemAll mstItemAll { get; private set; }
    public MstItemCardAll mstItemCardAll { get; private set; }
    public MstItemCardEvolutionAll mstItemCardEvolutionAll { get; private set; }
    public MstItemCardRebirthAll mstItemCardRebirthAll { get; private set; }
    public MstSkillAceAll mstSkillAceAll { get; private set; }
    public MstSkillAssistAll mstSkillAssistAll { get; private set; }
    public MstRaceAll mstRaceAll { get; private set; }
    public MstRaceRankAll mstRaceRankAll { get; private set; }
    public MstRaceRewardAll mstRaceRewardAll { get; private set; }
    public MstRaceBossRareRewardAll mstRaceBossRareRewardAll { get; private set; }
    public MstRaceBossRewardAll mstRaceBossRewardAll { get; private set; }
    public MstRaceStageBattleAll mstRaceStageBattleAll { get; private set; }
    public MstRaceStageBattleBossAll mstRaceStageBattleBossAll { get; private set; }
    public MstRaceStageAll mstRaceStageAll { get; private set; }
    public MstCharAll mstCharAll { get; private set; }
    public MstCharTalkAll mstCharTalkAll { get; private set; }
    public MstUserExperienceAll mstUserExperienceAll { get; private set; }
    public MstUserCommentAll mstUserCommentAll { get; private set; }
    public MstCardAlbumAll mstCardAlbumAll { get; private set; }
    public MstAssetVersionAll mstAssetVersionAll { get; private set; }
    public MstRaceBattleBonusCorrectValueAll mstRaceBattleBonusCorrectValueAll { get; private set; }
    public MstSoundAll mstSoundAll { get; private set; }

    /// <summary>
    /// True while the master state machine is not IDLE or NetworkCtrl reports a pending API
    /// request, so callers can wait on either kind of work.
    /// </summary>
    public bool isExec { get { return mMstUpdateStep != MST_UPDATE_STEP.IDLE || NetworkCtrl.Instance.isRequestApi(); } }
    public bool isMstDataReadFailed { get { return mMstDataReadFailedCount > 0; } }

    /// <summary>
    /// REQUEST is the waiting step after a server call has been sent; the coroutine has no case for
    /// it and idles until a callback changes the step.
    /// </summary>
    public bool isMstDataRequesting { get { return mMstUpdateStep == MST_UPDATE_STEP.REQUEST; } }


    public LocalData localData { get; private set; }
    public List<EventParam> eventParamList { get; private set; }
    public Player player { get; private set; }
    public int cardNum { get; private set; }
    public int cardNumMax { get; private set; }
    public List<News> newsList { get; private set; }


    private List<CardBag> mCardBagList;
    private List<Deck> mDeckList;
    private List<int> mNewCardIdList;
    private List<int> mRaceNewCardIdList;
    private List<PlayerFriend> mFriendList;

    private bool mIsTutorial;

    public bool isTutorial { get { return mIsTutorial; } set { mIsTutorial = value; } }

    public List<CardGacha> cardGachaList { get; private set; }

    public List<long> strengthenSelectMaterialCardIdxList { get; private set; }

    private int mCurrentRaceId;
    private PlayerSupport mRaceSupporter;
    private List<int> mRaceRewardIdList;
    private List<int> mRaceBossRewardIdList;
    private List<int> mRaceBossRareRewardIdList;
    private List<int> mRaceStageRankPtList;
    private List<int> mRaceKnockDownBossIdList;

    //bonus
    public int currentRaceId { get { return mCurrentRaceId; } }
    public PlayerSupport raceSupporter { get { return mRaceSupporter; } }
    public int raceGetMoney { get; private set; }
    public int raceGetExp { get; private set; }
    public int raceGetBonusMoney { get; private set; }
    public int raceGetBonusExp { get; private set; }
    /// <summary>
    /// Indexed [stage, battle]; Awake sizes this and raceResultRanking to 5 by 5, so the setters
    /// accept indices 0 to 4 only.
    /// </summary>
    public int[,] raceBattleBonusPt { get; private set; }
    public int[,] raceResultRanking { get; private set; }

    //event
    public int raceEventTotalScore { get; private set; }
    public int raceEventScore { get; private set; }
    public int raceEventOvertakeNum { get; private set; }

    /// <summary>
    /// Shared MessagePack unpacker used to turn decrypted master files into dictionaries.
    /// </summary>
    private static BoxingPacker mMsgPacker = new BoxingPacker();

    protected override void Awake()
    {
        base.Awake();

        // When CheckInstance returns false, none of the state below is built and the master-data
        // coroutine is never started.
        if (!CheckInstance())
        {
            return;
        }

        this.localData = new LocalData();
        this.localData.init();

        this.mstItemAll = new MstItemAll();
        this.mstItemCardAll = new MstItemCardAll();
        this.mstItemCardEvolutionAll = new MstItemCardEvolutionAll();
        this.mstItemCardRebirthAll = new MstItemCardRebirthAll();
        this.mstSkillAceAll = new MstSkillAceAll();
        this.mstSkillAssistAll = new MstSkillAssistAll();
        this.mstRaceAll = new MstRaceAll();
        this.mstRaceRankAll = new MstRaceRankAll();
        this.mstRaceRewardAll = new MstRaceRewardAll();
        this.mstRaceBossRareRewardAll = new MstRaceBossRareRewardAll();
        this.mstRaceBossRewardAll = new MstRaceBossRewardAll();
        this.mstRaceStageBattleAll = new MstRaceStageBattleAll();
        this.mstRaceStageBattleBossAll = new MstRaceStageBattleBossAll();
        this.mstRaceStageAll = new MstRaceStageAll();
        this.mstCharAll = new MstCharAll();
        this.mstCharTalkAll = new MstCharTalkAll();
        this.mstUserExperienceAll = new MstUserExperienceAll();
        this.mstUserCommentAll = new MstUserCommentAll();
        this.mstCardAlbumAll = new MstCardAlbumAll();
        this.mstAssetVersionAll = new MstAssetVersionAll();
        this.mstRaceBattleBonusCorrectValueAll = new MstRaceBattleBonusCorrectValueAll();
        this.mstSoundAll = new MstSoundAll();

        this.mDialogDb = null;
        this.mDownloadMstDataList = new List<MstData.DATA_TYPE>();
        this.eventParamList = new List<EventParam>();

        this.mDeckList = new List<Deck>();
        this.mCardBagList = new List<CardBag>();
        this.mFriendList = new List<PlayerFriend>();

        // Placeholder supporter built from a hand-made response dictionary, so raceSupporter has a
        // value before setRaceSupporter is called.
        this.mRaceSupporter = new PlayerSupport(new Dictionary<string, object>() { { "user_id", "0" }, { "player_name", string.Empty }, { "level", 1 }, { "logindate", 1 }, { "ace_card", new Dictionary<string, object>() { { "item_id", 1 }, { "level", 1 } } } });

        this.mCurrentRaceId = 0;

        //get
        this.raceGetMoney = 0;
        this.raceGetExp = 0;

        //bonus
        this.raceBattleBonusPt = new int[5, 5];
        // Every cell of both result grids starts at 0.
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                this.raceBattleBonusPt[i, j] = 0;
            }
        }

        this.raceResultRanking = new int[5, 5];
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                this.raceResultRanking[i, j] = 0;
            }
        }
        this.mRaceRewardIdList = new List<int>();
        this.mRaceBossRewardIdList = new List<int>();
        this.mRaceBossRareRewardIdList = new List<int>();
        this.mRaceStageRankPtList = new List<int>();
        this.mRaceKnockDownBossIdList = new List<int>();

        this.cardNum = 0;
        this.cardNumMax = 0;
        this.player = null;
        this.newsList = null;

        this.mNewCardIdList = new List<int>();
        this.mRaceNewCardIdList = new List<int>();
        this.mDeviceId = string.Empty;
        this.mMstDataReadFailedCount = 0;


        // Starts the polling loop once; it runs for the object's lifetime and does nothing while
        // the step stays IDLE.
        StartCoroutine(updateMstData());
    }

    public bool loadLocalData()
    {
        bool is_ret = false;

        if (this.localData != null)
        {
            // The return value reports whether the load worked, but the sound volumes below are
            // copied from localData either way.
            is_ret = this.localData.load();

            //Sound--------
            SoundCtrl.bgmVolume = SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.bgmVolume;
            SoundCtrl.seVolume = SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.seVolume;

        }

        return is_ret;
    }

    public void setDeviceId(string device_id)
    {
        mDeviceId = device_id;
    }

    public int getDialogIntVal(int dialog_db_idx, int dialog_column_idx)
    {
        // Needs mDialogDb to be built first; called before the dialog asset callback has run, this
        // dereferences null.
        return mDialogDb.getInt(dialog_db_idx, dialog_column_idx);
    }

    public string getDialogStrVal(int dialog_db_idx, int dialog_column_idx)
    {
        return mDialogDb.getStr(dialog_db_idx, dialog_column_idx);
    }

    public void loadDialogDb()
    {
        // Unloads the previous dialog bundle before loading it again, so a reload starts from
        // fresh asset data.
        if (mDialogDb != null)
        {
            AssetCtrl.Instance.unloadAssetBundle("db_db_dialog");

            mDialogDb = null;
        }

        // Loading is asynchronous; mDialogDb stays null until requestSuccess runs.
        AssetCtrl.Instance.loadAssetBundle(requestSuccess, "db_db_dialog", true);
    }

    void requestSuccess(AssetData data)
    {
        // Unsubscribes itself so a later completion of the same AssetData does not rebuild the DB
        // a second time.
        data.callbackSuccess -= requestSuccess;

        TextAsset text_asset = data.mainAssetObject as TextAsset;

        // Builds the dialog table from the text asset's raw bytes, starting at offset 0.
        this.mDialogDb = new CDb(text_asset.bytes, 0);
    }

    public void startCheckMstData()
    {
        // Ignored while another master process is running, so a second call cannot overwrite the
        // process type mid-flow.
        if (this.mMstUpdateStep == MST_UPDATE_STEP.IDLE)
        {
            // CHECK_UPDATE only fills mDownloadMstDataList and then returns to IDLE; read
            // getUpdateCount afterwards to learn how many types are stale.
            mMstProcType = MST_PROC_TYPE.CHECK_UPDATE;
            this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST_HASH;
        }
    }

    public void startDownloadMstData()
    {
        if (this.mMstUpdateStep == MST_UPDATE_STEP.IDLE)
        {
            mMstProcType = MST_PROC_TYPE.DOWNLOAD;
            this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST_HASH;
        }
    }

    public void startReadMstData()
    {
        if (this.mMstUpdateStep == MST_UPDATE_STEP.IDLE)
        {
            // Clears the failure count so isMstDataReadFailed reflects only this read pass; this
            // path skips the hash request and goes straight to reading the files.
            this.mMstDataReadFailedCount = 0;
            this.mMstProcType = MST_PROC_TYPE.READ;
            this.mMstUpdateStep = MST_UPDATE_STEP.READ_DATA;
        }
    }

    public int getUpdateCount()
    {
        // Number of master types still queued; after a CHECK_UPDATE this is how many types differ
        // from the server or are missing on disk.
        return mDownloadMstDataList.Count;
    }

    IEnumerator updateMstData()
    {
        while (true)
        {
            switch (this.mMstUpdateStep)
            {
                case MST_UPDATE_STEP.REQUEST_HASH:
                    // Cleared before each hash request, so the queue only holds types found stale
                    // by the new reply.
                    mDownloadMstDataList.Clear();

                    requestMasterDataHash();
                    // Waits in REQUEST until requestMasterDataHashSuccess picks the next step.
                    this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST;

                    break;

                case MST_UPDATE_STEP.REQUEST_DATA:
                    // Requests only the head of the queue; requestMasterDataSuccess pops it and
                    // returns here for the next type, so downloads run one at a time.
                    if (mDownloadMstDataList.Count > 0)
                    {
                        MstData.DATA_TYPE data_type = mDownloadMstDataList[0];
                        this.requestMasterData(data_type);

                        this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST;
                    }
                    else
                    {
                        switch (mMstProcType)
                        {
                            // With the queue empty, the DOWNLOAD process ends here: PlayerPrefs is
                            // written to disk once and the machine returns to IDLE.
                            case MST_PROC_TYPE.DOWNLOAD:
                                {
                                    //更新されたらセーブ
                                    PlayerPrefs.Save();

                                    mMstUpdateStep = MST_UPDATE_STEP.IDLE;
                                }
                                break;
                        }
                    }
                    break;

                case MST_UPDATE_STEP.READ_DATA:
                    // Walks every data type from 0 up to MAX, one file per frame.
                    int max = (int)MstData.DATA_TYPE.MAX;
                    for (int i = 0; i < max; ++i)
                    {
                        MstData.DATA_TYPE data_type = (MstData.DATA_TYPE)i;
                        string file_path = MstData.getFilePath(data_type);
                        using (WWW www = new WWW("file://" + file_path))
                        {
                            // Yields each frame until the local file read finishes or reports an
                            // error.
                            while (!www.isDone && www.error == null)
                            {
                                yield return null;
                            }

                            if (www.isDone && www.error == null)
                            {
                                // Local files are stored 3DES-encrypted; once decrypted they are a
                                // MessagePack map with "hash" and "data" keys.
                                byte[] decryptedData = DataSecurity.Decryption3DES(www.bytes);
                                var result = mMsgPacker.Unpack(decryptedData) as IDictionary<string, object>;

                                string hash = result["hash"].ToString();

                                string save_hash = MstData.getHash(data_type);
                                // The file is accepted when no hash is stored for this type or the
                                // stored hash equals the file's own hash; a mismatch means the
                                // file and the recorded hash disagree.
                                if (string.IsNullOrEmpty(save_hash) || hash.Equals(save_hash))
                                {
                                    // The asset-version file nests one level deeper: "data" is a
                                    // map holding the row list under "data" and an integer
                                    // "master_version".
                                    if (data_type == MstData.DATA_TYPE.ASSET_VERSION)
                                    {
                                        var data = result["data"] as IDictionary;
                                        var data_list = data["data"] as IList;
                                        int master_version = int.Parse(data["master_version"].ToString());

                                        this.createMasterData(data_type, hash, data_list);

                                        mstAssetVersionAll.setMasterVersion(master_version);
                                    }
                                    else
                                    {
                                        var data_list = result["data"] as IList;

                                        this.createMasterData(data_type, hash, data_list);
                                    }
                                }
                                else
                                {
                                    // Counting the failure and clearing the stored hash means this
                                    // type will differ from the server hash at the next hash check
                                    // and be queued for download.
                                    ++mMstDataReadFailedCount;
                                    MstData.setHash(data_type, string.Empty);
                                }
                            }
                            else
                            {
                                ++mMstDataReadFailedCount;
                                MstData.setHash(data_type, string.Empty);
                            }
                        }

                        // Returns to IDLE during the last iteration; the yield below still runs
                        // before the loop ends.
                        if (i == max - 1)
                        {
                            this.mMstUpdateStep = MST_UPDATE_STEP.IDLE;
                        }

                        yield return null;
                    }
                    break;
            }

            // Yields once per loop pass, so each step change takes effect on the next frame.
            yield return null;
        }
    }

    /// <summary>
    /// Sends the parsed row list and its hash to the table object that matches data_type; types
    /// with no case are ignored.
    /// </summary>
    private void createMasterData(MstData.DATA_TYPE data_type, string hash, IList data_list)
    {
        switch (data_type)
        {
            case MstData.DATA_TYPE.ITEM:
                this.mstItemAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CARD:
                this.mstItemCardAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CARD_EVOLUTION:
                this.mstItemCardEvolutionAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CARD_REBIRTH:
                this.mstItemCardRebirthAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.SKILL_ACE:
                this.mstSkillAceAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.SKILL_ASSIST:
                this.mstSkillAssistAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE:
                this.mstRaceAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_RANK:
                this.mstRaceRankAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_REWARD:
                this.mstRaceRewardAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_BOSS_RARE_REWARD:
                this.mstRaceBossRareRewardAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_BOSS_REWARD:
                this.mstRaceBossRewardAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_STAGE_BATTLE:
                this.mstRaceStageBattleAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_STAGE_BATTLE_BOSS:
                this.mstRaceStageBattleBossAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_STAGE:
                this.mstRaceStageAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CHAR:
                this.mstCharAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CHAR_TALK:
                this.mstCharTalkAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.USER_EXPERIENCE:
                this.mstUserExperienceAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.USER_COMMENT:
                this.mstUserCommentAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.CARD_ALBUM:
                this.mstCardAlbumAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.ASSET_VERSION:
                this.mstAssetVersionAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.RACE_BATTLE_BONUS_CORRECT_VALUE:
                this.mstRaceBattleBonusCorrectValueAll.createDataList(hash, data_list);
                break;

            case MstData.DATA_TYPE.SOUND:
                this.mstSoundAll.createDataList(hash, data_list);
                break;

            default:
                break;
        }
    }

    public void updateEventParamList(IList list)
    {
        // Replaces the whole event list; getEventParam looks things up in it.
        this.eventParamList = Data.createResponseDataList<EventParam>(list);
    }

    public int getEventStrengthenCost(int base_card_lv, int material_card_cnt)
    {
        // getEventParam returns null when no event of this type is in the list, which makes this
        // line throw; call it only while such an event exists.
        uint rate = this.getEventParam(EventParam.TARGET_PARAM_TYPE.SYNTHETIC_COST_DOWN).rate;

        // Cost is level × 100 × material count, scaled by rate in units of 1/10000. Example: level
        // 10, 3 materials, rate 5000 gives 10×100×3×5000/10000 = 1500. Using a long keeps the
        // product from overflowing before the division.
        return (int)(base_card_lv * 100L * material_card_cnt * rate / 10000);
    }

    public int getEventGetFriendPoint(int get_friend_point)
    {
        uint rate = this.getEventParam(EventParam.TARGET_PARAM_TYPE.GREETING_FRIENDS_POINT_UP).rate;

        // Scales the points by rate/10000, with the result cut toward zero; multiplying an int by
        // a uint works in long. Example: 25 points at rate 15000 gives 25×15000/10000 = 37. The
        // same null rule as above applies.
        return (int)(get_friend_point * rate / 10000);
    }

    private EventParam getEventParam(EventParam.TARGET_PARAM_TYPE target_param_type)
    {
        // First event whose target type matches, or null if there is none.
        EventParam data = eventParamList.Find((x) =>
        {
            return x.target_param_type.Equals(target_param_type);
        });

        return data;
    }

    public void updatePlayer(IDictionary dic)
    {
        this.player = new Player(dic);
    }


    public void setNewsList(IList list)
    {
        newsList = Data.createResponseDataList<News>(list);
    }

    public void addNewCardIdList(int new_card_id)
    {
        // Adds the id only if it is not already listed, so each new card id shows up once.
        if (mNewCardIdList.FindIndex((x) => { return x == new_card_id; }) < 0)
        {
            mNewCardIdList.Add(new_card_id);
        }
    }

    public List<int> getNewCardIdList()
    {
        return mNewCardIdList;
    }

    public void clearNewCardIdList()
    {
        mNewCardIdList.Clear();
    }

    public void addRaceNewCardIdList(int new_card_id)
    {
        if (mRaceNewCardIdList.FindIndex((x) => { return x == new_card_id; }) < 0)
        {
            mRaceNewCardIdList.Add(new_card_id);
        }
    }

    public List<int> getRaceNewCardIdList()
    {
        return mRaceNewCardIdList;
    }

    /// <summary>
    /// Replaces the gacha result list and records every card flagged new in the shared new-card
    /// list.
    /// </summary>
    public void updateCardGacha(IList list)
    {
        this.cardGachaList = Data.createResponseDataList<CardGacha>(list);

        foreach (CardGacha card in this.cardGachaList)
        {
            if (card.is_new)
            {
                addNewCardIdList(card.item_id);
            }
        }
    }

    public void addCardBag(CardBag card_bag)
    {
        // A card_idx already present is logged as an error and the card is not added, so card_idx
        // stays unique within the bag.
        int index = mCardBagList.FindIndex((x) => { return x.card_idx.Equals(card_bag.card_idx); });
        if (index >= 0)
        {
            Debug.LogError("exist card bag list card_idx: " + card_bag.card_idx);

            return;
        }
        mCardBagList.Add(card_bag);
    }

    public void updateCardList(CardBag[] card_list, int num, int num_max)
    {
        // Replaces the bag with a fresh list built from the array and overwrites both counters in
        // one step.
        mCardBagList = new List<CardBag>(card_list);
        this.cardNum = num;
        this.cardNumMax = num_max;
    }

    public void updateCarNumMax(int new_card_num_max)
    {
        this.cardNumMax = new_card_num_max;
    }

    public void updateDeck(IList json_list)
    {
        foreach (Dictionary<string, object> deck_dic in json_list)
        {
            // Each entry names an existing deck by deck_idx and updates it in place; a deck_idx
            // with no matching loaded deck makes getDeck return null, and the update then throws.
            int index = int.Parse(deck_dic["deck_idx"].ToString());

            Deck nowDeck = getDeck(index);
            nowDeck.update(deck_dic);
        }
    }

    public bool isIncludeDeck(long card_idx)
    {
        // True when any card in any deck has this card_idx.
        return mDeckList.FindIndex(a => { return a.card_list.FindIndex(b => { return b.card.card_idx.Equals(card_idx); }) >= 0; }) >= 0;
    }

    public Deck getDeck(int deck_idx)
    {
        // Returns null when no deck has this index.
        Deck deck = this.mDeckList.Find((x) => { return x.deck_idx == deck_idx; });
        return deck;
    }

    public int getDeckCost(int deck_idx)
    {
        //現在編成中のデッキ
        Deck nowDeck = getDeck(deck_idx);

        int cost = 0;
        // Adds the master cost of each card's item_id. Example: cards costing 4, 6 and 3 give 13.
        // An unknown deck index or item id throws here.
        nowDeck.card_list.ForEach(
            x =>
            {
                cost += SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(x.card.item_id).cost;
            }
            );

        return cost;
    }

    public int getDeckCount()
    {
        return mDeckList.Count;
    }

    public List<Deck> getDeckList()
    {
        return mDeckList;
    }

    public bool isDeckMember(long card_idx)
    {
        foreach (Deck a in mDeckList)
        {
            if (a.card_list.FindIndex((x) => { return x.card.card_idx.Equals(card_idx); }) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    public List<CardBag> getCardList(SortDialog.SORT_TYPE sort_type)
    {
        // Sorting is done by CardBag.sortBagCardList on the current bag.
        return CardBag.sortBagCardList(mCardBagList, sort_type);
    }

    public CardBag getBagCard(long card_idx)
    {
        CardBag cardBag = this.mCardBagList.Find((x) => { return x.card_idx == card_idx; });
        return cardBag;
    }

    public void updateFriendList(IList json_list)
    {

        mFriendList = Data.createResponseDataList<PlayerFriend>(json_list);
    }

    public List<PlayerFriend> getFriendList()
    {
        return this.mFriendList;
    }

    public PlayerFriend getFriend(string user_id)
    {
        // Returns null when the user is not in the cached friend list.
        PlayerFriend friend = this.mFriendList.Find((x) => { return x.user_id.Equals(user_id); });
        return friend;
    }

    public bool isFriend(string user_id)
    {
        return this.mFriendList.Exists((x) => { return x.user_id.Equals(user_id); });
    }

    /// <summary>
    /// Adds the per-stage counts over every stage of the race; the return value counts all battles,
    /// while the out values count only sprint and climb battles.
    /// </summary>
    public int getRaceBattleNum(int race_id, out int sprint_num, out int climb_num)
    {
        List<MstRaceStage> stage_data_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(race_id);

        int max_num = 0;
        sprint_num = 0;
        climb_num = 0;
        foreach (MstRaceStage stage_data in stage_data_list)
        {
            int tmp_sprint_num = 0;
            int tmp_climb_num = 0;

            max_num += this.getRaceStageBattleNum(stage_data.race_id, stage_data.stage_idx, out tmp_sprint_num, out tmp_climb_num);

            sprint_num += tmp_sprint_num;
            climb_num += tmp_climb_num;
        }

        return max_num;
    }

    public int getRaceStageBattleNum(int race_id, int stage_idx, out int sprint_num, out int climb_num)
    {
        MstRaceStage stage_data = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getData(race_id, stage_idx);
        List<MstRaceStageBattle> battle_data_list = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageBattleAll.getDataAll(race_id, stage_data.stage_idx);

        sprint_num = 0;
        climb_num = 0;
        foreach (MstRaceStageBattle battle_data in battle_data_list)
        {
            // SPRINT and GOAL_SPRINT count as sprint, KOM and GOAL_KOM as climb; any other battle
            // type adds only to the returned total. Example: SPRINT, KOM, GOAL_SPRINT gives sprint
            // 2, climb 1, return 3.
            if (battle_data.battle_type == MstRaceStageBattle.BATTLE_TYPE.SPRINT || battle_data.battle_type == MstRaceStageBattle.BATTLE_TYPE.GOAL_SPRINT)
            {
                sprint_num++;
            }
            else if (battle_data.battle_type == MstRaceStageBattle.BATTLE_TYPE.KOM || battle_data.battle_type == MstRaceStageBattle.BATTLE_TYPE.GOAL_KOM)
            {
                climb_num++;
            }
        }

        return battle_data_list.Count;
    }

    public string getRaceInfoText(int race_id)
    {
        int sprint_num;
        int climb_num;
        this.getRaceBattleNum(race_id, out sprint_num, out climb_num);
        // Battle count shown to the player is sprint plus climb only, so it can be lower than the
        // total from getRaceBattleNum.
        int battle_num = (sprint_num + climb_num);
        int stage_num = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstRaceStageAll.getDataAll(race_id).Count;

        // Builds "N stages, M battles" followed by the climb count in the climber colour and the
        // sprint count in the sprinter colour, using [rrggbb]...[-] colour tags.
        string str_race_info = string.Format("{0}ステージ、{1}バトル[[{2}]{3}山岳[-] [{4}]{5}スプリント[-]]", stage_num, battle_num, CLIMBER_COLOR, climb_num, SPRINTER_COLOR, sprint_num);

        // Recommends a type from the counts: equal counts give all-rounder (0 and 0 included),
        // more sprint gives sprinter, otherwise climber. Example: sprint 3, climb 2 gives
        // sprinter.
        string str_specialize = (sprint_num == climb_num) ? string.Format("[{0}]オールラウンダー[-]", ALLROUNDER_COLOR) : ((sprint_num > climb_num) ? string.Format("[{0}]スプリンター[-]", SPRINTER_COLOR) : string.Format("[{0}]クライマー[-]", CLIMBER_COLOR));

        return string.Format("{0} {1}おすすめ属性", str_race_info, str_specialize);
    }

    public void setCurrentRaceId(int race_id)
    {
        this.mCurrentRaceId = race_id;
    }

    public void setRaceGetMoney(int money)
    {
        this.raceGetMoney = money;
    }

    public void setRaceGetExp(int exp)
    {
        this.raceGetExp = exp;
    }

    public void setRaceGetBonusMoney(int money)
    {
        this.raceGetBonusMoney = money;
    }

    public void setRaceGetBonusExp(int exp)
    {
        this.raceGetBonusExp = exp;
    }

    public void setRaceBattleBonusPt(int stage, int battle, int pt)
    {
        // stage and battle must each be 0 to 4, or the array access throws.
        this.raceBattleBonusPt[stage, battle] = pt;
    }

    public void setRaceResultRanking(int stage, int battle, int rank)
    {
        this.raceResultRanking[stage, battle] = rank;
    }

    public List<int> getRaceRewardIdList()
    {
        return this.mRaceRewardIdList;
    }

    public List<int> getRaceBossRewardIdList()
    {
        return this.mRaceBossRewardIdList;
    }

    public List<int> getRaceBossRareRewardIdList()
    {
        return this.mRaceBossRareRewardIdList;
    }

    public List<int> getRaceStageRankPtList()
    {
        return this.mRaceStageRankPtList;
    }

    public List<int> getRaceKnockDownBossIdList()
    {
        return this.mRaceKnockDownBossIdList;
    }

    public void setRaceTotalEventScore(int score)
    {
        this.raceEventTotalScore = score;
    }

    public void setRaceEventScore(int score)
    {
        this.raceEventScore = score;
    }

    public void setRaceEventOvertakeNum(int num)
    {
        this.raceEventOvertakeNum = num;
    }

    public void setRaceSupporter(PlayerSupport supporter)
    {
        this.mRaceSupporter = supporter;
    }

    public void startRequestPlayerData()
    {
        // Asynchronous; the player is replaced only when requestPlayerDataSuccess runs.
        NetworkCtrl.Instance.player_get_data(this.requestPlayerDataSuccess);
    }

    public void startRequestDeckData()
    {
        NetworkCtrl.Instance.deck_get_all(this.requestPlayerDeckSuccess);
    }

    public void startRequestGetCardList()
    {
        NetworkCtrl.Instance.player_get_card_list(this.requestPlayerGetCardListSuccess);
    }

    public void startRequestGetFriendList()
    {
        NetworkCtrl.Instance.player_get_friend_list(this.requestPlayerGetFriendListSuccess);
    }

    void requestMasterData(MstData.DATA_TYPE data_type)
    {
        NetworkCtrl.Instance.master_data_get(data_type, requestMasterDataSuccess);
    }

    void requestMasterDataHash()
    {
        NetworkCtrl.Instance.master_data_hash_get(requestMasterDataHashSuccess);
    }

    void requestMasterDataSuccess(RequestBase nobj)
    {
        // The reply carries the served type's hash and number alongside the raw bytes that are
        // written to disk.
        RequestAPItoMSGP request_api = ((RequestAPItoMSGP)nobj);

        string hash = request_api.response["hash"].ToString();
        MstData.DATA_TYPE data_type = (MstData.DATA_TYPE)int.Parse(request_api.response["data_type"].ToString());

        try
        {
            // Creates the mst folder under the download path on first use, before writing the
            // file.
            string folder_path = string.Format("{0}/{1}", Config.downloadPath, "mst");
            DirectoryInfo dir = new DirectoryInfo(folder_path);
            if (!dir.Exists)
            {
                dir.Create();
            }

            string file_path = MstData.getFilePath(data_type);
            using (FileStream fs = new FileStream(file_path, FileMode.Create, FileAccess.Write))
            {
                // The raw server bytes are stored 3DES-encrypted; READ_DATA decrypts them with the
                // matching call.
                byte[] encryptedData = DataSecurity.Encryption3DES(request_api.responseRaw);
                int size = encryptedData.Length;
                fs.Write(encryptedData, 0, size);
                fs.Close();
            }

            // The hash is stored only after the file write has worked, so a failed write leaves
            // the old hash in place.
            MstData.setHash(data_type, hash);

            // Pops the head, which is the type requested from REQUEST_DATA, since only one
            // download runs at a time.
            this.mDownloadMstDataList.RemoveAt(0);
        }
        catch (System.Exception e)
        {
            Debug.LogError("master data write failed data_type: " + data_type + " " + e);
            // On any write failure the process stops at IDLE and the rest of the queue stays in
            // place.
            this.mMstUpdateStep = MST_UPDATE_STEP.IDLE;
            return;
        }

        // Goes back to REQUEST_DATA so the coroutine requests the next queued type or finishes.
        this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST_DATA;
    }

    void requestMasterDataHashSuccess(RequestBase nobj)
    {
        RequestAPItoMSGP request_api = ((RequestAPItoMSGP)nobj);

        var hash_list = request_api.response["hash_list"] as IList;

        foreach (Dictionary<string, object> dic in hash_list)
        {
            MstData.DATA_TYPE data_type = (MstData.DATA_TYPE)int.Parse(dic["data_type"].ToString());
            string hash = dic["hash"].ToString();

            string save_hash = MstData.getHash(data_type);
            string file_path = MstData.getFilePath(data_type);

            // A missing stored hash never compares equal (string.CompareTo(null) returns 1), so
            // such a type is always queued.
            bool is_same = hash.CompareTo(save_hash) == 0;
            bool is_exist = File.Exists(file_path);

            // A type is queued when its hash differs from the server's or its file is missing,
            // even if the hashes match.
            if (!is_same || !is_exist)
            {
                this.mDownloadMstDataList.Add(data_type);
            }
        }

        switch (mMstProcType)
        {
            case MST_PROC_TYPE.CHECK_UPDATE:
                this.mMstUpdateStep = MST_UPDATE_STEP.IDLE;

                break;

            case MST_PROC_TYPE.DOWNLOAD:
                this.mMstUpdateStep = MST_UPDATE_STEP.REQUEST_DATA;

                break;

            case MST_PROC_TYPE.READ:
                // In READ mode, local files are read only when nothing is stale; otherwise the
                // machine stops at IDLE without reading.
                if (mDownloadMstDataList.Count > 0)
                {
                    this.mMstUpdateStep = MST_UPDATE_STEP.IDLE;
                }
                else
                {
                    this.mMstUpdateStep = MST_UPDATE_STEP.READ_DATA;
                }

                break;

            default:
                break;
        }
    }

    void requestPlayerDataSuccess(RequestBase nobj)
    {
        var request = ((RequestAPItoMSGP)nobj);
        var player = request.response["player"] as IDictionary;
        this.updatePlayer(player);
    }

    void requestPlayerDeckSuccess(RequestBase nobj)
    {
        var request = ((RequestAPItoMSGP)nobj);
        var deck_list = request.response["deck_list"] as IList;

        // Replaces every cached deck with the server's list; updateDeck later changes these decks
        // in place.
        mDeckList = Data.createResponseDataList<Deck>(deck_list);
    }

    void requestPlayerGetCardListSuccess(RequestBase nobj)
    {
        var request = ((RequestAPItoMSGP)nobj);
        var card_list = Data.createResponseDataList<CardBag>(request.response["card_list"] as IList);
        // Card counters come from the same reply and are set together with the bag through
        // updateCardList.
        int num = int.Parse(request.response["num"].ToString());
        int num_max = int.Parse(request.response["num_max"].ToString());

        this.updateCardList(card_list.ToArray(), num, num_max);
    }

    void requestPlayerGetFriendListSuccess(RequestBase nobj)
    {
        var request = ((RequestAPItoMSGP)nobj);
        var friend_list = request.response["friend_list"] as IList;

        mFriendList = Data.createResponseDataList<PlayerFriend>(friend_list);
    }

    enum MST_PROC_TYPE
    {
        CHECK_UPDATE,
        DOWNLOAD,
        READ,
    }

    enum MST_UPDATE_STEP
    {
        IDLE,
        REQUEST_HASH,
        REQUEST_DATA,
        READ_DATA,
        /// <summary>
        /// Waiting step: set right after a request is sent, and left only when a network callback
        /// sets the next step.
        /// </summary>
        REQUEST,
    }
}
