/*
 * Drives one battle marker on the stage map: its battle-number sprite, flag, rank label and
 * overlays. BattleLevelUI calls SetBattleNum when it creates the marker and SetRankNum to show a
 * finished battle's rank. It calls MarkPlayerBattle on the battle the player is on, which swaps in
 * the active point sprite, enlarges and whitens the flag and turns on its effects.
 */
using UnityEngine;

/// <summary>
/// 勝負演出番号制御クラス
/// </summary>
public class BattleLevelData : MonoBehaviour
{
    /// <summary>
    /// ゴールスプライト名
    /// </summary>
    private const string GOAL_FLAG_SPRITE_NAME = "stagemap_flag_black";

    /// <summary>
    /// 正面向きのレベルスプライトオブジェクト
    /// </summary>
    public GameObject m_LevelSprite;

    /// <summary>
    /// 正面向きのレベルオーバーレイスプライトオブジェクト
    /// </summary>
    public GameObject m_LevelOverlaySprite;

    /// <summary>
    /// スタート終端
    /// </summary>
    public GameObject m_StartPointPos;

    /// <summary>
    /// センター終端
    /// </summary>
    public GameObject m_CenterPointPos;

    /// <summary>
    /// ゴール終端
    /// </summary>
    public GameObject m_GoalPointPos;

    /// <summary>
    /// アイコンセットポジションオブジェクト
    /// </summary>
    public GameObject m_IconObj;

    /// <summary>
    /// 横向きのフラッグオブジェクト
    /// </summary>
    public GameObject m_FlagObj;

	/// <summary>
	/// ポイントスプライトオブジェクト
	/// </summary>
	public GameObject m_PointSprite;

	/// <summary>
	/// ポイントオーバースプライトオブジェクト
	/// </summary>
	public GameObject m_PointOverlaySprite;

	/// <summary>
	/// フラッグスプライトオブジェクト
	/// </summary>
	public GameObject m_FlagSprite;

	/// <summary>
	/// フラッグエフェクトスプライトオブジェクト
	/// </summary>
	public GameObject m_FlagFxSprite;

	/// <summary>
	/// バトル番号スプライトオブジェクト
	/// </summary>
	public GameObject m_BattleNumSprite;

    /// <summary>
    /// 順位テキストオブジェクト
    /// </summary>
    public GameObject m_RankText;

    /// <summary>
    /// バトル番号をセット
    /// </summary>
    public void SetBattleNum(int num, bool isGoal)
    {
        // The sprite name is built from the number, e.g. num 4 gives "emo_battle_4";
        // MakePixelPerfect then resizes the sprite to it.
        m_BattleNumSprite.GetComponent<UISprite>().spriteName = string.Format("emo_battle_{0}", num);
        m_BattleNumSprite.GetComponent<UISprite>().MakePixelPerfect();
        m_PointOverlaySprite.SetActive(false);
        m_FlagFxSprite.SetActive(false);
        // 正面レベルにオーバーレイ適用
        m_LevelOverlaySprite.SetActive(true);

        // isGoal only swaps the flag sprite; the grey tint below applies to every marker until
        // MarkPlayerBattle restores white.
        if (true == isGoal)
        {
            // ゴールならゴール旗にする
            m_FlagSprite.GetComponent<UISprite>().spriteName = GOAL_FLAG_SPRITE_NAME;
            m_FlagSprite.GetComponent<UISprite>().MakePixelPerfect();
        }

        // グレーアウト
        m_FlagSprite.GetComponent<UISprite>().color = Color.gray;
        m_FlagSprite.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// 順位番号をセット
    /// </summary>
    public void SetRankNum(int num)
    {
        // 空文字列で初期化
        string rankStr = string.Empty;

        // A rank of 0 or below leaves the label empty and keeps the level overlay.
        if(num > 0)
        {
            // The number is put in front of the label's current text, so with suffix text S and
            // num 3 the label becomes 3 followed by S.
            rankStr = num.ToString() + m_RankText.GetComponent<UILabel>().text;

            //　順位が出るものはオーバーレイ削除
            m_LevelOverlaySprite.SetActive(false);
        }

        m_RankText.GetComponent<UILabel>().text = rankStr;
    }

    /// <summary>
    /// プレイヤーの進行状況をマーク
    /// </summary>
    public void MarkPlayerBattle()
    {
        // スプライトを変更
        m_PointSprite.GetComponent<UISprite>().spriteName = "stagepoint_active";
        m_PointSprite.GetComponent<UISprite>().MakePixelPerfect();

        // フラッグを拡縮する
        m_FlagObj.transform.localScale = new Vector3(1.8f, 1.8f, 1f);

        m_PointOverlaySprite.SetActive( true );
        // Enabling the TweenAlpha lets the level overlay's alpha tween run.
        m_LevelOverlaySprite.GetComponent<TweenAlpha>().enabled = true;

		m_FlagFxSprite.SetActive( true );

        m_FlagSprite.GetComponent<UISprite>().color = Color.white;
        m_FlagSprite.GetComponent<UISprite>().MakePixelPerfect();
    }
}
