/*
 * Drives up to four reward icon slots named item1 to item4, which Awake finds among the children.
 * setIcon picks a slot by index, hides it for an empty filename, and otherwise shows it and loads
 * the image into it.
 */
using UnityEngine;

public class RaceSelectReward : MonoBehaviour
{
	public const int REWARD_NUM_MAX = 4;

	private GameObject			mItem1Obj;
	private GameObject			mItem2Obj;
    private GameObject          mItem3Obj;
    private GameObject          mItem4Obj;

	void Awake()
	{
		mItem1Obj = Util.findChildRecursion(gameObject.transform, "item1");
		mItem2Obj = Util.findChildRecursion(gameObject.transform, "item2");
        mItem3Obj = Util.findChildRecursion(gameObject.transform, "item3");
        mItem4Obj = Util.findChildRecursion(gameObject.transform, "item4");
	}

	public void	setIcon(int idx, string filename)
	{
		GameObject iconObj = getIconObj(idx);
        // A null or empty filename hides the slot instead of loading anything.
        if (string.IsNullOrEmpty(filename)) {
            NGUITools.SetActive(iconObj, false);
        }
        else {
            NGUITools.SetActive(iconObj, true);
		    AssetImage.attachAndLoad(iconObj, filename, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
        }
	}

	private GameObject getIconObj(int idx)
	{
		// Any index outside 0–3 falls back to item1, so item1 would be overwritten.
		GameObject retObj = mItem1Obj;
		switch (idx)
		{
		case 0:
			retObj = mItem1Obj;
			break;
		case 1:
			retObj = mItem2Obj;
			break;
        case 2:
            retObj = mItem3Obj;
			break;
        case 3:
            retObj = mItem4Obj;
            break;
		}
		return retObj;
	}
}
