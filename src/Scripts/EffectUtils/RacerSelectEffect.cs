/*
 * SetNum prepends the number to whatever the label already shows, and each call prepends again.
 * For example, calling it with 3 and then 1 turns "th" into "13th".
 */
using UnityEngine;
using TelbeNex;

public class RacerSelectEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_TextObj;

	//--------------------------------
	// 関数.
	//--------------------------------
	public void SetNum( int num ) {

		string text = m_TextObj.GetComponent<UILabel>().text;
		text = num.ToString() + text;
		m_TextObj.GetComponent<UILabel>().text = text;
	}

}
