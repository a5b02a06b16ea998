/*
 * Displays a race rank: ranks 1–3 use a single special sprite, and any other rank is drawn by one
 * of three RaceNumSprite objects chosen by digit count. An optional exclamation mark and the pass
 * marker are moved to set positions chosen by the same rule: index 2 for 100–999, 1 for 10–99 and
 * 0 for everything else. The normal-rank and set-position arrays each need at least three entries.
 */
using UnityEngine;

/// <summary>
/// 順位画像群制御クラス
/// </summary>
public class RaceRankingUI : MonoBehaviour
{
    /// <summary>順位1位のスプライト名</summary>
    private const string RANK_1ST_SPRITE_NAME = "emo_rank_1st";
    /// <summary>順位2位のスプライト名</summary>
    private const string RANK_2ND_SPRITE_NAME = "emo_rank_2nd";
    /// <summary>順位3位のスプライト名</summary>
    private const string RANK_3RD_SPRITE_NAME = "emo_rank_3rd";

    /// <summary>順位1位のスプライト名(ビックリマーク付き)</summary>
    private const string RANK_1ST_EXCLAMATION_SPRITE_NAME = "emo_rank_1st_2";
    /// <summary>順位2位のスプライト名(ビックリマーク付き)</summary>
    private const string RANK_2ND_EXCLAMATION_SPRITE_NAME = "emo_rank_2nd_2";
    /// <summary>順位3位のスプライト名(ビックリマーク付き)</summary>
    private const string RANK_3RD_EXCLAMATION_SPRITE_NAME = "emo_rank_3rd_2";
    /// <summary>それ以外の順位のスプライト名(ビックリマーク付き)</summary>
    private const string RANK_OTHER_EXCLAMATION_SPRITE_NAME = "emo_rank_rank2";

    /// <summary>順位1-3位の画像オブジェクト</summary>
    public GameObject m_SpecialRankSprite;
    /// <summary>通常順位の画像オブジェクト</summary>
    public GameObject[] m_NormalRankObj;
	/// <summary>ビックリマーク画像オブジェクト</summary>
	public GameObject m_ExclamationSprite;
	/// <summary>ビックリマークをセットする位置</summary>
	public GameObject[] m_ExclamationSetPos;
	/// <summary>追い抜き画像オブジェクト</summary>
	public GameObject m_PassSprite;
	/// <summary>追い抜き画像をセットする位置</summary>
	public GameObject[] m_PassSpriteSetPos;

    /// <summary>数字を元に画像を切り替える</summary>
    public void SetRank( int num, bool isExclamation, bool isChangeColor )
    {
        //---順位表情オブジェクト-------------------------------------------
        switch( num )
        {
        // Ranks 1–3 hide every normal-rank object so only the special sprite shows.
        case 1:
        case 2:
        case 3:
            m_SpecialRankSprite.SetActive( true );
            // 他は描画を切る
            foreach( GameObject obj in m_NormalRankObj )
            {
                obj.SetActive( false );
            }
            break;

        default:
            m_SpecialRankSprite.SetActive( false );

            // Anything outside 10–999, including 0, negatives and 1000 or more, falls to index 0.
            int setObjNum = -1;
            // 100-999位の場合
            if( ( num >= 100 ) && ( num < 1000 ) )
            {
                setObjNum = 2;
            }
            // 10-99位の場合
            else if( ( num >= 10 ) && ( num < 100 ) )
            {
                setObjNum = 1;
            }
            // 通常順位の場合
            else
            {
                setObjNum = 0;
            }

            // 他順位のナンバーを書く
            for( int i = 0; i < m_NormalRankObj.Length; i++ )
            {
                // 該当する数だけアクティヴ
                m_NormalRankObj[i].SetActive( setObjNum == i );
            }

            break;
        }
        //---ここまで-------------------------------------------------------

        //---順位テキストスプライトオブジェクト-----------------------------
        switch( num )
        {
        // This second switch sets the sprite content; the first one only chose which object is
        // visible.
        case 1:
            m_SpecialRankSprite.GetComponent<UISprite>().spriteName = RANK_1ST_SPRITE_NAME;
            m_SpecialRankSprite.GetComponent<UISprite>().MakePixelPerfect();
            break;

        case 2:
            m_SpecialRankSprite.GetComponent<UISprite>().spriteName = RANK_2ND_SPRITE_NAME;
            m_SpecialRankSprite.GetComponent<UISprite>().MakePixelPerfect();
            break;

        case 3:
            m_SpecialRankSprite.GetComponent<UISprite>().spriteName = RANK_3RD_SPRITE_NAME;
            m_SpecialRankSprite.GetComponent<UISprite>().MakePixelPerfect();
            break;

        default:
            GameObject setObj = null;

            // 100-999位の場合
            if( ( num >= 100 ) && ( num < 1000 ) )
            {
                setObj = m_NormalRankObj[2];
            }
            // 10-99位の場合
            else if( ( num >= 10 ) && ( num < 100 ) )
            {
                setObj = m_NormalRankObj[1];
            }
            // 通常順位の場合
            else
            {
                setObj = m_NormalRankObj[0];
            }

            // そこに順位をセット
            setObj.GetComponent<RaceNumSprite>().SetNum( num, "emo_rank_" );
            // For example, rank 42 uses m_NormalRankObj[1], whose RaceNumSprite shows the
            // "emo_rank_" digit sprites for 2 and 4; activating it here repeats what the first
            // switch did.
            setObj.SetActive( true );

            break;
        }
		//---ここまで-------------------------------------------------------

		if( isExclamation == true )
		{
			// ビックリマーク画像オブジェクト
			SetExclamation( num, isChangeColor );
		}
		else
		{
			// Without the mark, any exclamation left from an earlier call is hidden.
			m_ExclamationSprite.SetActive( false );
		}
    }

	/// <summary>ビックリマークをセット</summary>
	void SetExclamation( int rank, bool isChangeColor )
	{
		string spriteName = string.Empty;

		// isChangeColor false always gives the generic mark; true gives a per-rank mark for 1–3
		// and the generic one otherwise.
		if( isChangeColor == false )
        {
            spriteName = RANK_OTHER_EXCLAMATION_SPRITE_NAME;
        }
        else
        {
			// 1位-3位は専用のスプライト
			switch( rank )
			{
			case 1:
				spriteName = RANK_1ST_EXCLAMATION_SPRITE_NAME;
				break;
			case 2:
				spriteName = RANK_2ND_EXCLAMATION_SPRITE_NAME;
				break;
			case 3:
				spriteName = RANK_3RD_EXCLAMATION_SPRITE_NAME;
				break;
			default:
				spriteName = RANK_OTHER_EXCLAMATION_SPRITE_NAME;
				break;
			}
		}

        GameObject setObj = null;

		// 100-999位の場合
		if( ( rank >= 100 ) && ( rank < 1000 ) )
		{
            setObj = m_ExclamationSetPos[2];
		}
		// 10-99位の場合
		else if( ( rank >= 10 ) && ( rank < 100 ) )
		{
            setObj = m_ExclamationSetPos[1];
		}
		// 通常順位の場合
		else
		{
            setObj = m_ExclamationSetPos[0];
		}

		// ビックリマークをセットアップ
		m_ExclamationSprite.GetComponent<UISprite>().spriteName = spriteName;
		m_ExclamationSprite.GetComponent<UISprite>().MakePixelPerfect();
        // The mark takes the set position's local position, e.g. rank 5 uses
        // m_ExclamationSetPos[0] and rank 250 uses index 2.
        m_ExclamationSprite.transform.localPosition = setObj.transform.localPosition;
        m_ExclamationSprite.SetActive(true);
	}

	/// <summary>追い抜きセット</summary>
	public void SetPass( int rank )
	{
        // Only the pass sprite's position and visibility change here; e.g. rank 12 moves it to
        // m_PassSpriteSetPos[1].
        GameObject setObj = null;

		// 100-999位の場合
		if( ( rank >= 100 ) && ( rank < 1000 ) )
		{
            setObj = m_PassSpriteSetPos[2];
		}
		// 10-99位の場合
		else if( ( rank >= 10 ) && ( rank < 100 ) )
		{
            setObj = m_PassSpriteSetPos[1];
		}
		// 通常順位の場合
		else
		{
            setObj = m_PassSpriteSetPos[0];
		}

		// 追い抜き画像をセットアップ
		m_PassSprite.transform.localPosition = setObj.transform.localPosition;
		// Nothing in this class hides the pass sprite again.
		m_PassSprite.SetActive( true );
	}
}
