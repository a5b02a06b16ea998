/*
 * Runs a card-merge effect from public fields that must be set before initEffect is called.
 * initEffect activates the base and result rarity frames and result backlight that match each
 * rarity, and places the active material cards on a circle. playMainAnimation queues the clip
 * main_animation_0 on this object, and the show and start methods play parts of that sequence on
 * the child objects. onSkip stops the clips, hides the first-phase objects and then queues
 * main_animation_1 through startMainAnimation, which also hides the skip object.
 */
using UnityEngine;

/// <summary>
/// 合成演出管理
/// </summary>
public class EffectMixManager : SimpleAnimationCommand
{
	//定数
	private const string EFF_MIX_MAIN_ANIMATION_NAME = "main_animation_";
	/// <summary>
	/// Rarities are grouped in bands of four, and the frame index is ceil(rarity / 4) - 1: rarity 5
	/// gives ceil(1.25) - 1 = 1, and rarity 4 gives 0. A rarity of 0 gives -1, so initEffect
	/// activates no frame, while the show methods need a rarity of at least 1 to index the array.
	/// </summary>
	private const int RARITY_WIDTH = 4;
	private const float MATERIAL_START_DISTANCE = 340.0f;

	/// <summary>
	/// Row n - 1 holds the start angles for n material cards, spaced 360 / n degrees apart and
	/// starting at 90, so mMaterialCardNum must lie from 1 to 5.
	/// </summary>
	private readonly int[][] MATERIAL_START_ROT_LIST = new int[][]{
		new int[]{90},
		new int[]{90, 270},
		new int[]{90, 210, 330},
		new int[]{90, 180, 270, 0},
		new int[]{90, 162, 234, 306, 378}
	};


	//変数
	public int mMaterialCardNum = 1;
	public GameObject[] mFirstAnimationObjList;
	public GameObject[] mBaseCardRarityObjList;
	public GameObject[] mMaterialCardObjList;
	public GameObject[] mResultCardRarityObjList;
	public GameObject[] mResultCardBackLightList;
	public GameObject mNewObject;
	public GameObject mSkipObject;

	public GameObject mBaseCard;
	public int mBaseCardRarity;	//プレイヤー用カードの元のレア度
	public GameObject[] mResultCard;
	public int mResultCardRarity;
	public GameObject[] mMaterialCardList;

	public bool mIsNew;

	//エフェクト初期化
	public void initEffect()
	{
		//元カードレアリティ
		for(int i=0; i<mBaseCardRarityObjList.Length; i++)
		{
			NGUITools.SetActiveSelf( mBaseCardRarityObjList[i], i == Mathf.CeilToInt((float)mBaseCardRarity / RARITY_WIDTH) - 1 );
		}

		//結果カードレアリティ
		for(int i=0; i<mResultCardRarityObjList.Length; i++)
		{
			NGUITools.SetActiveSelf( mResultCardRarityObjList[i], i == Mathf.CeilToInt((float)mResultCardRarity / RARITY_WIDTH) - 1 );
			NGUITools.SetActiveSelf(mResultCardBackLightList[i], i == Mathf.CeilToInt((float)mResultCardRarity / RARITY_WIDTH) - 1);
		}

		//素材カード
		for(int i=0; i<mMaterialCardObjList.Length; i++)
		{
			NGUITools.SetActiveSelf(mMaterialCardObjList[i], (i < mMaterialCardNum) );

			if(i < mMaterialCardNum)
			{
				// Adding 360 and taking % 360 brings every angle into 0 to 359: for five cards,
				// card 4 gets (360 + 378) % 360 = 18.
				float rot = (360.0f + MATERIAL_START_ROT_LIST[mMaterialCardNum - 1][i]) % 360;
				mMaterialCardObjList[i].GetComponent<RotationCard>().setParam(rot, 10, 10, MATERIAL_START_DISTANCE);
			}
		}
	}

	//メインアニメーション実行
	public void playMainAnimation()
	{
		GetComponent<Animation>().PlayQueued( string.Format("{0}{1}", EFF_MIX_MAIN_ANIMATION_NAME, 0));
	}

	/**************************************
	 *	メインアニメーション
	 **************************************/

	//カードの枠
	public void showBaseCardRarityObj()
	{
		Animation ani = mBaseCardRarityObjList[Mathf.CeilToInt((float)mBaseCardRarity / RARITY_WIDTH) - 1].animation;
		ani.PlayQueued(ani.name);
	}
	//カードの枠
	public void showResultCardRarityObj()
	{
		Animation ani = mResultCardRarityObjList[Mathf.CeilToInt((float)mResultCardRarity / RARITY_WIDTH) - 1].animation;
		ani.PlayQueued(ani.name);
	}

	//素材カード移動
	public void startMaterialAnimation(int idx)
	{
		if( mMaterialCardObjList[idx].activeSelf )
		{	
			//Animationコンポーネントでプレイすると１回目アニメーションが読み込まれてないらしく
			//アニメーションが再生されないため
			string name = mMaterialCardObjList[idx].animation.name;
			// The clip played is the object's name plus the suffix "_02", and Play starts it at
			// once rather than queueing it.
			mMaterialCardObjList[idx].animation.Play(string.Format("{0}_02", name));
		}
	}

	//背景バックライト
	public void startResultBackLightEffect()
	{
		foreach(GameObject obj in mResultCardBackLightList)
		{
			if( obj.activeSelf )
			{//早くしないとアニメーションの終了時に消えてしまう
				string name = obj.animation.name;
				// Only the backlight whose band initEffect activated passes the activeSelf check.
				obj.animation.PlayQueued(name);
			}
		}
	}

	public void startNewEffect()
	{
		if(mIsNew)
		{
			mNewObject.animation.PlayQueued("new_ctrl");
		}
	}

	/**************************************
	 *	メインアニメーション以外
	 **************************************/
	/// <summary>スキップ可能あ</summary>
	public void startMainAnimation(int idx)
	{
		NGUITools.SetActiveSelf(mSkipObject, false);
		// idx selects the clip, so 1 queues main_animation_1.
		GetComponent<Animation>().PlayQueued( string.Format("{0}{1}", EFF_MIX_MAIN_ANIMATION_NAME, idx));
	}
	
	/// <summary>モーションスキップ</summary>
	public void onSkip()
	{
		//モーション停止
		GetComponent<Animation>().Stop();

		//見えなくするオブジェクトを隠す
		foreach(GameObject obj in mFirstAnimationObjList)
		{
			Vector3 pos = obj.transform.localPosition;
			// The local z is set to 9000 before each object is deactivated.
			pos.z = 9000.0f;
			obj.transform.localPosition = pos;
			NGUITools.SetActiveSelf(obj, false);
		}

		//モーションスタート
		startMainAnimation(1);
	}
}
