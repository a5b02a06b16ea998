/*
 * Groups the gacha entries from a server list by gacha_group_id and answers lookups against those
 * groups. init converts the raw list into Gacha objects, records whether any entry has the FREE
 * type, then replaces the group list and feeds each entry through setGacha. setGacha creates a
 * GachaGroupItem the first time an id is seen and appends to it after that. getGacha and
 * getGachaGroupItem only read the list built this way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャデータ
/// </summary>
public class GachaGroup {
    public GachaGroup() {
        gachaGroupList = new List<GachaGroupItem>();
    }
    public List<GachaGroupItem> gachaGroupList { get; private set; }

    bool mIsEnableFreeGacha;
    /// <summary>
    /// 無料ガチャが有効か
    /// </summary>
    public bool isEnableFreeGacha {
        get {
            return mIsEnableFreeGacha;
        }
    }

    public void init(IList gacha_dic_list) {
        List<Gacha> list = Cymemex.Server.Response.Data.createResponseDataList<Gacha>(gacha_dic_list);
        mIsEnableFreeGacha = list.FindIndex(x => x.gacha_type == Gacha.GACHA_TYPE.FREE) >= 0;

        gachaGroupList = new List<GachaGroupItem>();
        list.ForEach(x => setGacha(x));
    }

    public void setGacha(Gacha gacha) {
        GachaGroupItem item = gachaGroupList.Find(x=>x.gacha_group_id==gacha.gacha_group_id);
        if(item==null)
        {
			item=new GachaGroupItem();
            gachaGroupList.Add(item);
        }
        
        item.setGacha(gacha);
    }

    public Gacha getGacha(int gacha_group_id, Gacha.GACHA_PLAY_TYPE play_type) {
        GachaGroupItem item = gachaGroupList.Find(x => x.gacha_group_id == gacha_group_id);
        if (item == null) {
            return null;
        }
        // play_type's integer value is used as a position in the group's list, which
        // GachaGroupItem keeps in ascending sort_idx order.
        return item.gachaList[(int)play_type];
    }
    
    public GachaGroupItem getGachaGroupItem(Gacha.GACHA_TYPE gacha_type)
    {
    	return gachaGroupList.Find(x=>x.gacha_type==gacha_type);
    }
}
