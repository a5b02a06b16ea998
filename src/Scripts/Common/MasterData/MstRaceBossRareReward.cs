/*
 * Adds nothing to MstRaceRewardBase, whose bind also accepts the boss_rare_reward_id key.
 */
using System.Collections;

public class MstRaceBossRareReward : MstRaceRewardBase
{
	public MstRaceBossRareReward (IDictionary json_dic) : base (json_dic)
	{
	}
}
