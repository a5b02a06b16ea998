/*
 * Drives the strengthen effect. Callers store the before and after values, initEffect shows one
 * card per material used, and playStrenghenAnimation plays the clip for the success level and
 * reports the end through playAnimationFinish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 強化演出管理
/// </summary>
public class EffectStrengthenManager : SimpleAnimationCommand
{
	// 強化の成功度 (サーバの success_type)
	public enum SUCCESS_LEVEL
	{
		NORMAL = 0,		// 成功
		GREAT,			// 大成功
		SUPER,			// 超成功
	}

	private const string MAIN_ANIMATION_NAME = "main_animation_";

	// 強化前のカード (小/大)
	public GameObject baseCard01Obj;
	public GameObject baseCard02Obj;
	// 素材カード
	public GameObject[] cardSObjList;

	public int materialNum;
	public int newCardLv;
	public SUCCESS_LEVEL successLevel;

	// 強化前
	private int mNowLv;
	private int mNowNextExp;
	private int mNowAttack;
	private int mNowSkillLv;
	// 強化後
	private int mNewAttack;
	private int mNewSkillLv;
	private int mGainExp;

	public void setNowParam(int lv, int next_exp, int attack, int skill_lv)
	{
		mNowLv = lv;
		mNowNextExp = next_exp;
		mNowAttack = attack;
		mNowSkillLv = skill_lv;
	}

	public void setNewParam(int attack, int skill_lv, int gain_exp)
	{
		mNewAttack = attack;
		mNewSkillLv = skill_lv;
		mGainExp = gain_exp;
	}

	// 使う素材カードの数だけ表示する
	public void initEffect()
	{
		if (cardSObjList == null) return;
		for (int i = 0; i < cardSObjList.Length; i++)
		{
			// Cards with an index below materialNum are shown; e.g. materialNum 2 shows the first
			// two and hides the rest.
			NGUITools.SetActiveSelf(cardSObjList[i], i < materialNum);
		}
	}

	// 成功度のアニメーションを再生し、終わったら終了を通知する
	public void playStrenghenAnimation()
	{
		Animation anim = GetComponent<Animation>();
		if (anim != null)
		{
			// The clip name is the prefix plus the level number; e.g. SUPER gives
			// "main_animation_2".
			anim.Play(string.Format("{0}{1}", MAIN_ANIMATION_NAME, (int)successLevel));
		}
		StartCoroutine(waitAnimationFinish(anim));
	}

	private IEnumerator waitAnimationFinish(Animation anim)
	{
		// One frame passes before isPlaying is checked. With no Animation component, the end is
		// reported after that single frame.
		yield return null;
		while (anim != null && anim.isPlaying)
		{
			yield return null;
		}
		playAnimationFinish();
	}
}
