/*
 * Shows and hides race visual effects: the enemy pre-attack effect starts hidden and is toggled on
 * request, and the rain or wind effect is enabled only when the given weather matches, with both
 * off for other weather.
 */
using UnityEngine;

public class BattleRaceEffectCtrl : MonoBehaviour
{
	public GameObject m_DashLoopEffect;			// ダッシュエフェクト（ループ用）
	public GameObject m_EnemyAttackBackEffect;	// 相手のアタック前のエフェクト（発射台？）
	public GameObject m_RainEffect;				// 雨エフェクト
	public GameObject m_WindEffect;				// 台風エフェクト

	// Use this for initialization
	void Start ()
	{
		m_EnemyAttackBackEffect.SetActive(false);
	}

	public void AllClear()
	{
		SetEnemyAttackBackEffect(false);
	}
	
	public void SetEnemyAttackBackEffect(bool isActive)
	{
		m_EnemyAttackBackEffect.SetActive(isActive);
	}

	public void SetWeatherEffect(RaceBattleData.WEATHER_TYPE type)
	{
		m_RainEffect.SetActive(type == RaceBattleData.WEATHER_TYPE.RAIN);
		m_WindEffect.SetActive(type == RaceBattleData.WEATHER_TYPE.STRONG_WIND);
	}
}
