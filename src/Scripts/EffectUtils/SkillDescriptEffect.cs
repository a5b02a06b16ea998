/*
 * Holds a skill's name and description labels and records which assist skill effect type it shows.
 * EffectType can be set only through SetAssistSkillType, and SetText writes both labels.
 */
using UnityEngine;
using TelbeNex;

public class SkillDescriptEffect : MonoBehaviour {

	//--------------------------------
	// 変数.
	//--------------------------------
	public GameObject m_NameTextObj;
	public GameObject m_DescriptTextObj;

	public MstSkillAssist.SKILL_EFFECT_TYPE EffectType { get; private set; }

	//--------------------------------
	// 関数.
	//--------------------------------
	public void SetAssistSkillType( MstSkillAssist.SKILL_EFFECT_TYPE type ) {
		EffectType = type;
	}

	public void SetText( string name, string descript ) {
		m_NameTextObj.GetComponent<UILabel>().text = name;
		m_DescriptTextObj.GetComponent<UILabel>().text = descript;
	}
}
