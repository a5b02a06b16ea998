/*
 * Updates the in-race info HUD: the card count, the clear rank label and a rank gauge whose player
 * icon and fill follow the current rank. It also handles the retire-button guard, the boss life
 * window, and enter and exit motions for the top board and the info panel.
 */
using UnityEngine;

public class RaceInfoCtrl : MonoBehaviour {

    private const string GET_CARD_NUM_SPRITE_NAME = "cardget_";

    /// <summary>
    /// Full gauge width in local units; the icon moves within ±180 of the centre.
    /// </summary>
    private const float RANK_GUAGE_LENGTH = 360.0f;
	private const float TOP_BOARD_ENTER_POS_Y = 480.0f;
	private const float TOP_BOARD_EXIT_POS_Y = 575.0f;

    public GameObject m_GameInfoPanelObj;     //パネル
    public GameObject m_GetCardNumText;       //取得カード枚数
    public GameObject m_PlayerIconObj;        //プレイヤーアイコン
    public GameObject m_RankGuageObj;         //ランクゲージ
    public GameObject m_ClearRankObj;         //クリア順位
    public GameObject m_ClearRankTextObj;     //クリア順位テキスト
    public GameObject m_RetireButtonGuardObj; //リタイアボタンガード
    public GameObject m_RetireButtonObj;      //リタイアボタン
    public GameObject m_BossWindowObj;        //ボスライフゲージ
	public GameObject m_TopUI;				  //TOPのレース情報UI
	
	public void ChangeGetCardNum(int num)
	{
        m_GetCardNumText.GetComponent<UILabel>().text = num.ToString();
	}

    public void UpdatePlayerRanking(int rank, int clearRank, int maxRank)
    {
        //順位ゲージ
        UpdateRankGuagePlayerIcon(rank, clearRank, maxRank);
	}


    //プレイヤーアイコンの位置を更新
    private void UpdateRankGuagePlayerIcon(int rank, int clearRank, int maxRank)
    {
        // Ranks up to clearRank map to the right half: with clearRank 5, rank 1 gives r 0, x 180
        // and scale 1, and rank 5 gives r 1, x 0 and scale 0.5. Ranks past clearRank map to the
        // left half: with maxRank 10 and clearRank 5, rank 6 gives r 0.8, x -36 and scale 0.4, and
        // rank 10 gives x -180 and scale 0. A clearRank of 1 or less puts a qualifying rank at r
        // 0.
        float d;
        float s = 0.0f;
        if (clearRank >= rank)
        {
            float r = (clearRank > 1) ? ((float)rank - 1) / ((float)clearRank - 1) : 0.0f;
            d = (RANK_GUAGE_LENGTH / 2.0f) * (1.0f - r);
            s = (1.0f - r) * 0.5f + 0.5f;
        }
        else
        { 
            float r = ((float)maxRank - (float)rank) / (((float)maxRank - (float)clearRank));
            d = -((RANK_GUAGE_LENGTH / 2.0f) * (1.0f - r));
            s = 0.5f - (1.0f - r) * 0.5f;
        }


        Vector3 pos = m_PlayerIconObj.transform.localPosition;
        pos.x = d;
        m_PlayerIconObj.transform.localPosition = pos;

        Vector3 scale = m_RankGuageObj.transform.localScale;
        scale.x = s;
        m_RankGuageObj.transform.localScale = scale;
    }

    public void UpdateClearRank(int rank)
    {
        m_ClearRankTextObj.GetComponent<UILabel>().text = rank.ToString();
        // Recentres the label group after the text width changes.
        m_ClearRankObj.GetComponent<RaceCenteringText>().Centering();
    }

    /// <summary>
    /// リタイアボタンガードの設定
    /// </summary>
    public void SetActiveRetireButtonGuard(bool isActive)
    {
        m_RetireButtonGuardObj.SetActive(isActive);
    }

    /// <summary>
    /// ボスライフゲージのアイコン画像設定
    /// </summary>
    public void SetBossWindowIcon(Texture tex)
    {
        AssetImage.attach(m_BossWindowObj.GetComponent<BossWindow>().m_CharaIconSpriteObj, tex);
    }

    /// <summary>
    /// ボスのライフゲージ設定
    /// </summary>
    public void SetActiveBossWindow(bool isActive)
    {
        // The stamina gauge is refreshed from the boss data only when showing, so it is current
        // before it becomes visible.
        if (isActive)
        {//表示
            //ライフバー長さを更新
            m_BossWindowObj.GetComponent<BossWindow>().UpdateStaminaGuage(GetRaceManager().BossData.g_Stamina);
        }

        m_BossWindowObj.SetActive(isActive);
    }
	
	
	
	//入場
	public void EnterTopUIBoard()
	{
		TweenPosition tweenPos = m_TopUI.GetComponent<TweenPosition>();
		
		// The tween starts from wherever the board is now, so an interrupted enter or exit
		// continues smoothly. Only y changes, to 480 on enter or 575 on exit.
		Vector3 from = m_TopUI.transform.localPosition;
		Vector3 to = m_TopUI.transform.localPosition;
		to.y = TOP_BOARD_ENTER_POS_Y;
		
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.Reset();
		tweenPos.Play( true );
	}
	
	//退場
	public void ExitTopUIBoard()
	{
		TweenPosition tweenPos = m_TopUI.GetComponent<TweenPosition>();
		
		Vector3 from = m_TopUI.transform.localPosition;
		Vector3 to = m_TopUI.transform.localPosition;
		to.y = TOP_BOARD_EXIT_POS_Y;
		
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.Reset();
		tweenPos.Play( true );
	}

    public void EnterPanel()
    {
        m_GameInfoPanelObj.animation.Stop();
        m_GameInfoPanelObj.animation.PlayQueued("game_info_panel_enter");
    }

    public void ExitPanel()
    {
        m_GameInfoPanelObj.animation.Stop();
        m_GameInfoPanelObj.animation.PlayQueued("game_info_panel_exit");
    }

	RaceManager GetRaceManager()
	{
		return GameCtrl.Instance.currentManager as RaceManager;
	}
}
