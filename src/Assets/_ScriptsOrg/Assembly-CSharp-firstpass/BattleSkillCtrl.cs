/*
 * Declares a MonoBehaviour holding only a nested four-value status enum.
 */
using UnityEngine;
using H;
using H.Define;
using _Core;

/// <summary>
/// ソフトウェアスキルのコントローラー.
/// </summary>
public class BattleSkillCtrl : MonoBehaviour
{
	public enum STATUS_TYPE
	{
		DASH,
		CLIMB,
		MENTAL,
		OTHER,
	}
}
