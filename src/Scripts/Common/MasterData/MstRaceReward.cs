/*
 * Adds a rate to the base reward row; the base constructor binds race_id, reward_id and item_id
 * first, then this class's own bind reads only rate.
 */
using System.Collections;

public class MstRaceReward : MstRaceRewardBase {
	public MstRaceReward(IDictionary json_dic) : base(json_dic) {
		this.bind(json_dic);
	}

    //報酬lvが普通以外の場合の報酬抽選率
    public int rate
    {
        get;
        private set;
    }

	//--------------------------------
	// メッセージの登録（内部使用）
	//--------------------------------
	private void bind(IDictionary json_dic){
		foreach(string key in json_dic.Keys){
			object value = json_dic[key];
			
			switch(key){
            case "rate":
				this.rate = int.Parse(value.ToString());
				break;
			}
		}
	}
}
