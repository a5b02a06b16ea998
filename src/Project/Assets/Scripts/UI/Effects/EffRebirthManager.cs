/*
 * Drives a rebirth card effect. initEffect activates at most one star object in each star list,
 * chosen from mResultCardRarity. playMainAnimation plays the clip "main_animation_" plus an index,
 * and showRareStar replays the clips of whichever large stars are active. onSkip stops the current
 * clip, moves the skip targets to z -9000 and hides them, then jumps straight to clip 1.
 */
using UnityEngine;

public class EffRebirthManager : SimpleAnimationCommand 
{
	public const string MAIN_ANIMATION_NAME = "main_animation_";
	private const int RARITY_WIDTH = 4;


	public GameObject[] mRareStarObjectList;
	public GameObject[] mSmallRareStarObjectList;

	public GameObject mSkipObject;

	public GameObject [] mSkipTargetObjList;

	public GameObject mSmallBaseCardObject;
	public GameObject mLargeBaseCardObject;
	public GameObject mMaterialCardObject;
	public GameObject mResultCardObject;

	public int mResultCardRarity = 1;

	void Start () 
	{
	}

	public void initEffect()
	{
		for(int i=0; i<mRareStarObjectList.Length; i++)
		{
			// The index is ((rarity - 1) % 4) - 1. Rarity 7 gives (6 % 4) - 1 = 1, so star 1
			// shows; rarity 1 or 5 gives -1, so no star shows. Both lists use the same i, so the
			// small list must be at least as long as the large one.
			NGUITools.SetActiveSelf(mRareStarObjectList[i], (((mResultCardRarity -1) % RARITY_WIDTH) -1) == i);
			NGUITools.SetActiveSelf(mSmallRareStarObjectList[i], (((mResultCardRarity -1) % RARITY_WIDTH) -1) == i);
		}
	}

	public void playMainAnimation(int idx)
	{
		animation.Play(string.Format("{0}{1}", MAIN_ANIMATION_NAME, idx));
	}

	public void showRareStar()
	{
		foreach(GameObject obj in mRareStarObjectList)
		{
			if(obj.activeSelf)
			{
				obj.animation.Play();
			}
		}
	}


	public void offSkip()
	{
		NGUITools.SetActiveSelf(mSkipObject, false);
	}

	public void onSkip()
	{
		//モーション停止
		animation.Stop();

		//見えなくするオブジェクトを隠す
		foreach(GameObject obj in mSkipTargetObjList)
		{
			Vector3 pos = obj.transform.localPosition;
			pos.z = -9000.0f;
			obj.transform.localPosition = pos;
			NGUITools.SetActiveSelf(obj, false);
		}

		playMainAnimation(1);
	}
}
