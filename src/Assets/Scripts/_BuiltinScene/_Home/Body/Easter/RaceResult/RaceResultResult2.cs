/*
 * Shows the card-get result screen. The four public lists must be filled, with each flag list
 * aligned to its file-name list, before playStartRaceResult2 runs. playStartGetCard clears the
 * previous cards and plays the rare or the normal main animation. playGetRareCard and
 * playGetNormalCard each add one card per call in a four-column grid. When the rare cards run out,
 * the normal animation starts; when the normal cards run out, the main animation stops and the
 * buttons slide in. Presses arriving at receiver disable every button and finish the command with
 * the button's values.
 */
using System.Collections.Generic;
using UnityEngine;
using Carbuncle.DebugTools;

public class RaceResultResult2 : AnimationCommand
{
	private const string MAIN_ANIMATION_NAME_FORMAT = "race_result2_{0}";
	private const int MAIN_ANM_IDX_START = 0;
	private const int MAIN_ANM_IDX_GET_RARE_CARD = 1;
	private const int MAIN_ANM_IDX_GET_NORMAL_CARD = 2;
	
	public List<string> rareCardFileNameList;
	public List<string> cardFileNameList;
	/// <summary>
	/// isNewRareCardFlagList[i] and isNewCardFlagList[i] belong to the file at the same index, so
	/// each flag list must be at least as long as its file-name list.
	/// </summary>
	public List<bool> isNewRareCardFlagList;
	public List<bool> isNewCardFlagList;
	public const string PREFAB_PATH = "Prefabs/Home/Effect/RaceResultResult2";
	
	public GameObject captionObj;
	public GameObject buttonsInObj;
	public GameObject buttonsObj;
	public GameObject baseCardObj;
	public GameObject raraCardStartPositionObj;
	public GameObject cardStartPositionObj;
	public float correctValue = 2.0f;

	private WidgetCollectionCtrl mWidgetCtrl;
	private int mWorkCardNum;
	private CtrlObject mLocalCtrlObj;
	
	void Awake()
	{
		mWidgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();
		mWidgetCtrl.scanWidgets(gameObject);
		
		// Parks the buttons and the template card off screen. The template is only cloned, never
		// shown.
		buttonsObj.transform.localPosition = Vector3.down * AspectUtility.screenWidth * 2;
		baseCardObj.transform.localPosition = Vector3.left * AspectUtility.screenWidth * 2;
	}
	
	// データ設定後に実行するイメージ
	public void playStartRaceResult2()
	{
		repositCaptionPosition();
		playMainAnimation(MAIN_ANM_IDX_START);
	}
	
	// ボタンを押せないようにする
	public void setEnableButtonAll(bool is_enable)
	{
		UIButton_EX[] buttons = buttonsObj.GetComponentsInChildren<UIButton_EX>();
		foreach(UIButton_EX button in buttons)
		{
			button.isEnabled = is_enable;
		}
	}
	
	private void repositCaptionPosition()
	{
		Vector3 captionPosition = captionObj.transform.localPosition;
		// The caption sits at y = 376 when there are rare cards and at 570 otherwise. When there
		// are no cards at all, y = 4096 moves it out of view.
		captionPosition.y = (rareCardFileNameList.Count > 0) ? 376 : 570;
		
		if(cardFileNameList.Count == 0 && rareCardFileNameList.Count == 0)
		{
			captionPosition.y = 4096;
		}
		
		captionObj.transform.localPosition = captionPosition;
	}
	
	// 戻ってくるイベントの処理
	private void playStartGetCard()
	{
		mWorkCardNum = 0;
		
		repositCaptionPosition();
		
		// カードを削除していく
		for(int i = raraCardStartPositionObj.transform.childCount -1 ; i >= 0; i--)
		{
			GameObject obj = raraCardStartPositionObj.transform.GetChild(i).gameObject;
			NGUITools.Destroy(obj);
		}
		for(int i = cardStartPositionObj.transform.childCount -1 ; i >= 0; i--)
		{
			GameObject obj = cardStartPositionObj.transform.GetChild(i).gameObject;
			NGUITools.Destroy(obj);
		}
		
		if(rareCardFileNameList.Count > 0)
		{
			playMainAnimation(MAIN_ANM_IDX_GET_RARE_CARD);
		}
		else
		{
			playMainAnimation(MAIN_ANM_IDX_GET_NORMAL_CARD);
		}
	}
	
	// レアカードGETアニメーションを繰り返しコールするイベント
	private void playGetRareCard()
	{
		if(mWorkCardNum < rareCardFileNameList.Count)
		{
			GameObject cardObj = NGUITools.AddChild(raraCardStartPositionObj, baseCardObj);
			// Four cards per row, 130 apart. Card 5 gets column 1 and row 1, so its position is
			// (130, -130).
			int keta = mWorkCardNum % 4;
			int line = mWorkCardNum / 4;
			cardObj.transform.localPosition = new Vector3(keta * 130, line * -130, 0);
			
			string fileName = rareCardFileNameList[mWorkCardNum];
			
			// 画像の読み出し
			GameObject image = Util.findChildRecursion(cardObj.transform, "Thumb");
			AssetImage.attachAndLoad( image, fileName, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
			
			GameObject isNewObj = Util.findChildRecursion(cardObj.transform, "IsNew");
			
			if(isNewRareCardFlagList[mWorkCardNum] == false)
			{
				NGUITools.SetActive(isNewObj, false);
			}
			
			cardObj.animation.Play();
			
			mWorkCardNum++;
		}
		else
		{
			// Resets the counter so the normal cards are dealt from index 0.
			mWorkCardNum = 0;
			playMainAnimation(MAIN_ANM_IDX_GET_NORMAL_CARD);
		}
	}
	
	// ノーマルカードGETアニメーションを繰り返しコールするイベント
	private void playGetNormalCard()
	{
		if(mWorkCardNum < cardFileNameList.Count)
		{
			// レアカードが無い場合はレアカードの位置から並べる
			GameObject parentObj = rareCardFileNameList.Count != 0 ? cardStartPositionObj : raraCardStartPositionObj;
			GameObject cardObj = NGUITools.AddChild(parentObj, baseCardObj);
			
			int keta = mWorkCardNum % 4;
			int line = mWorkCardNum / 4;
			
			cardObj.transform.localPosition = new Vector3(keta * 130, line * -130, 0);
			
			string fileName = cardFileNameList[mWorkCardNum];
			
			// 画像の読み出し
			GameObject image = Util.findChildRecursion(cardObj.transform, "Thumb");
			AssetImage.attachAndLoad( image, fileName, AssetImage.LOAD_ANIME_SIZE.S_SIZE);
			
			GameObject isNewObj = Util.findChildRecursion(cardObj.transform, "IsNew");
			
			if(isNewCardFlagList[mWorkCardNum] == false)
			{
				NGUITools.SetActive(isNewObj, false);
			}
			
			cardObj.animation.Play();
			
			mWorkCardNum++;
		}
		else
		{
			// カードが終わればボタンイン
			animation.Stop();
			buttonsInObj.animation.Play();
		}
	}
	
	private void onRecieveMessage(string message)
	{
		if("next_bt_in".Equals(message))
		{
			buttonsObj.transform.localPosition = Vector3.zero;
		}
	}
	
	private void receiver(GameObject obj)
	{
		CtrlObject ctrlObj = obj.GetComponent<CtrlObject>();
		
		// Only these three button values finish the screen; any other strVal is ignored.
		if("next_bt".Equals(ctrlObj.strVal) || "sell_bt".Equals(ctrlObj.strVal) || "strengthen_bt".Equals(ctrlObj.strVal))
		{
			// ボタンを押せないようにする
			setEnableButtonAll(false);
			playAnimationFinish(ctrlObj.strVal, ctrlObj.intVal);
		}
	}
	
	private void playMainAnimation(int idx)
	{
		gameObject.animation.Stop();
		string animName = string.Format(MAIN_ANIMATION_NAME_FORMAT, idx);
		gameObject.animation.Play( animName );
	}
}
