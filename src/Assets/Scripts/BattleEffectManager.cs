/*
 * Shows or hides the assigned dash loop effect object, and Clear hides it.
 */
using UnityEngine;
using ex2D.Detail;

public class BattleEffectManager : MonoBehaviour
{
    public GameObject m_DashLoopEffect;
    
	public BattleEffectManager()
	{
	}

	public void EnableDashLoopEffect(bool b)
	{
		m_DashLoopEffect.SetActive(b);
	}

	public void Clear()
	{
		EnableDashLoopEffect(false);
	}
}
