/*
 * Adds nothing to MstRaceRewardBase, whose bind maps the boss_reward_id key onto reward_id.
 */
using System.Collections;

public class MstRaceBossReward : MstRaceRewardBase {
	public MstRaceBossReward(IDictionary json_dic) : base(json_dic) {
	}
}
