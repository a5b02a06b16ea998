/*
 * Controls the player status frame's character icon. It sets which of two blink effects runs and
 * places the icon at the local position of the upper or lower set-position object. It can also
 * play a tween that moves the icon down and tint it grey or white.
 */
using UnityEngine;

/// <summary>
/// プレイヤーのステータス情報のＵＩクラス
/// </summary>
public class PlayerStatusUI : MonoBehaviour
{
	//スプライトの背景色列挙型
	public enum FRAME_BACK_COLOR
	{
		GRAY,
		WHITE,
	}
	/// <summary>背景スプライトオブジェクト</summary>
	public GameObject m_BackFrameSpriteObj;
	/// <summary>キャラアイコンオブジェクト</summary>
	public GameObject m_CharaIconObj;
	/// <summary>キャラアイコンスプライトオブジェクト</summary>
	public GameObject m_CharaIconSpriteObj;
	/// <summary>キャラアイコン演出オブジェクト</summary>
	public GameObject m_CharaIconBrinkObj;
    /// <summary>スキル時のキャラアイコン演出オブジェクト</summary>
    public GameObject m_CharaIconSkillBrinkObj;
    /// <summary>キャラアイコン上側演出オブジェクト</summary>
    public GameObject m_CharaIconOverSetPos;
    /// <summary>キャラアイコン下側演出オブジェクト</summary>
    public GameObject m_CharaIconUnderSetPos;

    /// <summary>通常演出開始する</summary>
    public void PlayCharaBrink()
    {
        // The normal and skill blink objects are kept mutually exclusive; StopCharaBrink turns
        // both off.
        m_CharaIconBrinkObj.SetActive( true );
        m_CharaIconSkillBrinkObj.SetActive( false );
    }

    /// <summary>スキル演出開始する</summary>
    public void PlayerCharaSkillBrink()
    {
        m_CharaIconBrinkObj.SetActive( false );
        m_CharaIconSkillBrinkObj.SetActive( true );
    }

    /// <summary>演出を止める</summary>
    public void StopCharaBrink()
    {
        m_CharaIconBrinkObj.SetActive( false );
        m_CharaIconSkillBrinkObj.SetActive( false );
    }

    /// <summary>キャラアイコンを上側に設定する</summary>
    public void SetOverCharaIcon()
    {
        // キャラアイコンの移動
        m_CharaIconObj.transform.localPosition = m_CharaIconOverSetPos.transform.localPosition;
    }

    /// <summary>キャラアイコンを下側に設定する</summary>
    public void SetUnderCharaIcon()
    {
        // キャラアイコンの移動
        m_CharaIconObj.transform.localPosition = m_CharaIconUnderSetPos.transform.localPosition;
    }

    /// <summary>キャラアイコンを下へ移動</summary>
    public void MoveUnderCharaIcon()
    {
        // キャラアイコンを下へ移動
        m_CharaIconObj.GetComponent<TweenPosition>().Reset();
        // Reset rewinds the tween before playing it forward, so the move starts from its beginning
        // on every call.
        m_CharaIconObj.GetComponent<TweenPosition>().Play( true );
    }

    /// <summary>キャラアイコンを黒く</summary>
    public void BlackOutCharaIcon()
	{
		// The grey tint darkens the icon, and MakePixelPerfect resizes it to its sprite's native
		// size.
		m_CharaIconSpriteObj.GetComponent<UISprite>().color = Color.gray;
		m_CharaIconSpriteObj.GetComponent<UISprite>().MakePixelPerfect();
	}

	/// <summary>キャラアイコンを明るく</summary>
	public void LightUpCharaIcon()
	{
		// White restores the untinted look that BlackOutCharaIcon's grey replaced.
		m_CharaIconSpriteObj.GetComponent<UISprite>().color = Color.white;
		m_CharaIconSpriteObj.GetComponent<UISprite>().MakePixelPerfect();
	}
}
