/*
 * Shows a parameter rising as two rows, each made of an arrow, a number label and a footer label:
 * the new value on top and the previous value below. SetParameter fills the labels and hides the
 * lower row when it is not wanted. It then calls Centering, which lays each row out left to right
 * around x = 0 using each part's scaled width. The CreateBrinkEffect event asks the race phase's
 * battle UI to add a status-up effect on this object.
 */
using UnityEngine;
using TelbeNex;

public class ParameterUpEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_UnderParamObj;
	public GameObject m_OverArrowObj;
	public GameObject m_OverParamTextObj;
	public GameObject m_OverFooterTextObj;
	public GameObject m_UnderArrowObj;
	public GameObject m_UnderParamTextObj;
	public GameObject m_UnderFooterTextObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	public void SetParameter( float value, float prevValue ) {

		m_OverParamTextObj.GetComponent<UILabel>().text = value.ToString();
		// The lower row is hidden when the previous value is 1 or below, or unchanged. For
		// example, (1.2, 1.0) shows only the top row, while (1.5, 1.2) shows both.
		if( prevValue <= 1.0f || value == prevValue ) {
			m_UnderParamObj.SetActive( false );
		}
		else {
			m_UnderParamTextObj.GetComponent<UILabel>().text = prevValue.ToString();
		}

		Centering();
	}

	/// <summary>
	/// A part's width is its local x scale, multiplied by the label's relative size for labels. The
	/// layout therefore follows text length, so it must run after the text is set.
	/// </summary>
	private void Centering() {

		float width = 0.0f;
		float parentWidth = 0.0f;

		width = m_OverArrowObj.transform.localScale.x;
		width += m_OverParamTextObj.transform.localScale.x * m_OverParamTextObj.GetComponent<UILabel>().relativeSize.x;
		width += m_OverFooterTextObj.transform.localScale.x * m_OverFooterTextObj.GetComponent<UILabel>().relativeSize.x;
		// Halving the total and starting at its negative centers the row on 0. For widths 20, 30
		// and 10 the row spans 60, so the arrow sits at -30, the number at -10 and the footer at
		// 20.
		width *= 0.5f;
		parentWidth = -width;
		Vector3 position = m_OverArrowObj.transform.localPosition;
		position.x = parentWidth;
		m_OverArrowObj.transform.localPosition = position;
		parentWidth += m_OverArrowObj.transform.localScale.x;
		position = m_OverParamTextObj.transform.localPosition;
		position.x = parentWidth;
		m_OverParamTextObj.transform.localPosition = position;
		parentWidth += m_OverParamTextObj.transform.localScale.x * m_OverParamTextObj.GetComponent<UILabel>().relativeSize.x;
		position = m_OverFooterTextObj.transform.localPosition;
		position.x = parentWidth;
		m_OverFooterTextObj.transform.localPosition = position;

		// The lower row is laid out the same way, but only when SetParameter left it active.
		if( m_UnderParamObj.activeSelf ) {

			width = 0.0f;
			width = m_UnderArrowObj.transform.localScale.x;
			width += m_UnderParamTextObj.transform.localScale.x * m_UnderParamTextObj.GetComponent<UILabel>().relativeSize.x;
			width += m_UnderFooterTextObj.transform.localScale.x * m_UnderFooterTextObj.GetComponent<UILabel>().relativeSize.x;
			width *= 0.5f;
			parentWidth = -width;
			position = m_UnderArrowObj.transform.localPosition;
			position.x = parentWidth;
			m_UnderArrowObj.transform.localPosition = position;
			parentWidth += m_UnderArrowObj.transform.localScale.x;
			position = m_UnderParamTextObj.transform.localPosition;
			position.x = parentWidth;
			m_UnderParamTextObj.transform.localPosition = position;
			parentWidth += m_UnderParamTextObj.transform.localScale.x * m_UnderParamTextObj.GetComponent<UILabel>().relativeSize.x;
			position = m_UnderFooterTextObj.transform.localPosition;
			position.x = parentWidth;
			m_UnderFooterTextObj.transform.localPosition = position;

		}

	}

	//--------------------------------
	// 関数.
	//--------------------------------
	private RaceManager GetRaceManager() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager as RaceManager;
	}

	private RacePhase GetRacePhase() {
		return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj("RacePhase").GetComponent<RacePhase>();
	}

	//--------------------------------
	// イベント.
	//--------------------------------
	private void CreateBrinkEffect() {
		GetRacePhase().BattleUIEffect.CreateStatusUpBrinkEffect( this.gameObject );
	}

}
