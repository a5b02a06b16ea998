//スキル情報の基底
public class RaceSkillBase
{
	//使用できるかどうか
	public bool g_IsCanUseSkill;
	//効果量
	public int g_EffectSize;
	//レース残り回数
	public int g_RemainBattle;
	//効果対象
	public MstSkillAce.TARGET_TYPE g_EffectTargetType;
	
	public RaceSkillBase()
	{
		g_IsCanUseSkill = false;
		g_EffectSize = 0;
		// A new skill starts unusable with one battle remaining, and its effect size is zero.
		g_RemainBattle = 1;
	}
}
