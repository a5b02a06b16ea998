/*
 * Runs the gacha effect as a chain of clips on this object named "main_animation_{n}": start, the
 * forward run of card backs, blackout, one reveal clip per card (low or high rarity), and the card
 * list. mWorkCardNum is a cursor shared by every stage. The forward stage counts it up to
 * CARD_IN_MAX_NUM, playCardGet resets it to 0, and playInGetCard advances it once per revealed
 * card. changeGetCard hands the chosen card object to the current phase through SendMessage and
 * sets isGetCardLoad. While that flag is set, pauseInGetCard freezes the reveal clip, and
 * reStartInGetCard sets its speed back to 1.
 */
using UnityEngine;

/// <summary>
/// リボルバースマッシャーガシャ演出管理
/// </summary>
public class EffectGachaManager : SimpleAnimationCommand
{
	//定数宣言
	private const string MAIN_ANIMATION_NAME_FORMAT = "main_animation_{0}";
	private const int MAIN_ANIMATION_IDX_START = 0;
	private const int MAIN_ANIMATION_IDX_FORWORD_IN_CARD = 1;
	private const int MAIN_ANIMATION_IDX_FORWORD_IN_CARD_FINISH = 2;
	private const int MAIN_ANIMATION_IDX_BLACK_OUT = 3;
	private const int MAIN_ANIMATION_IDX_LOW_RARITY_CARD_GET = 4;
	private const int MAIN_ANIMATION_IDX_HIGH_RARITY_CARD_GET = 5;
	private const int MAIN_ANIMATION_IDX_CARD_LIST = 6;

	//見えない場所に配置されているガシャお宝背景
	public GameObject bgObject;
	//背景の太陽
	public GameObject bgSunObject;
	//道のオブジェクトリスト
	public GameObject[] roadObjectLost;
	//前へ進みの子オブジェクト達
	public GameObject forwardInCard01Obj;
	public GameObject forwardInCard02Obj;
	public GameObject forwardInCard03Obj;
	public GameObject forwardInCardEndObj;
	//カードのプレハブお宝リスト
	public GameObject[] getCardObjList;
	//カード一枚の時のオブジェクトリスト
	public GameObject[] getOneCardObject;
	//「戻る」ボタンオブジェクト
	public GameObject skipBtObj;
	//カードリストオブジェクト
	public GameObject cardListObj;
	//タッチして終了するオブジェクト
	public GameObject touchObj;
	//課金かどうか
	public bool isPayment;

	//レアリティリスト
	public RARITY[] raritys;
	public RARITY[] inCardRaritys;
	//新着リスト
	public bool[] isNews;
	//カードオブジェクトリスト
	public GameObject[] cardObjList;

	//作業用カード番号
	private int mWorkCardNum;
	//カードのロードが完了しているか
	private bool isGetCardLoad;

	//カード枚数
	public int cardNum = 6;
	//進み演出のカード枚数
	public static int CARD_IN_MAX_NUM = 6;

	//デバッグ用
	public bool isDebug;

	/// <summary>
	/// ガシャ演出
	/// </summary>
	public void playGachaAnimation()
	{
		playMainAnimation(MAIN_ANIMATION_IDX_START);
	}

	/// <summary>
	/// お宝読み込み完了
	/// </summary>
	public void reStartInGetCard()
	{
		// This must run before playInGetCard advances the cursor, so it finds the same reveal clip
		// that pauseInGetCard set to speed 0.
		isGetCardLoad = false;
		int idx = getInGetCardMainAnimationIdx(raritys[mWorkCardNum]);
		AnimationState aniState = getMainAnimationState(idx);
		aniState.speed = 1.0f;
	}

	//カードリストを初期化
	public void initCardList()
	{
		// The array is rebuilt only when it is missing or has the wrong size; an existing array of
		// the right size is reused and overwritten.
		if(inCardRaritys == null || inCardRaritys.Length != CARD_IN_MAX_NUM)
		{
			inCardRaritys = new RARITY[CARD_IN_MAX_NUM];
		}

		for (int i = 0; i < inCardRaritys.Length;i++ )
		{
			// Unity's integer Random.Range excludes its upper bound, so only N, R, SR and UR come
			// out here; LR never does.
			inCardRaritys[i] = (RARITY)Random.Range((int)RARITY.N, (int)RARITY.LR);
		}

		//カードオブジェクトリストを作る
		cardObjList = new GameObject[cardNum];

		//カードのプレハブ
		GameObject smallCardprefab = cardListObj.transform.GetChild(0).gameObject;
		// Each card is a clone of the first child of cardListObj. That template is hidden once
		// layout is done.
		for (int i = 0; i < cardNum; ++i)
		{
			cardObjList[i] = NGUITools.AddChild(cardListObj, smallCardprefab);
			cardObjList[i].transform.localScale = smallCardprefab.transform.localScale;
		}

		//カードの配置と情報設定
		int row = (cardNum - 1) / 4;//カードの段
		int space = 100;//カードの間隔
		// For cardNum 6: row = 5 / 4 = 1, and offset = 100 * 1 - 60 = 40.
		int offset = (space * ((cardNum - 1) / 4)) - 60;//オフセット
		GameObject tmpObj;
		for (int i = 0; i < cardNum; ++i)
		{
			tmpObj = cardObjList[i];
			tmpObj.name = string.Format("card_s_{0:D2}", i);
			//新着アイコンの設定
			NGUITools.SetActiveSelf(tmpObj.transform.FindChild("cardbound").FindChild("new_icon").gameObject, isNews[i]);
			//位置
			Vector3 pos = tmpObj.transform.localPosition;
			int y = i / 4;
			pos.y = (y * -130) + offset;
			// Rows hold four cards, 130 apart, each row centred on x = 0. For cardNum 6, the full
			// first row is shifted by 3 * 65, giving x = -195, -65, 65, 195 at y = 40. The last
			// row holds 6 - 4 = 2 cards and is shifted by 1 * 65, giving x = -65, 65 at y = -90.
			pos.x = (i % 4) * 130 - ((y < row ? 3 : (cardNum - (row * 4) - 1)) * (130 / 2));
			tmpObj.transform.localPosition = pos;
		}

		//プレハブは非表示（リスト内の非アクティブオブジェクトを参照するとそのオブジェクトが非アクティブ化される）
		NGUITools.SetActiveSelf(smallCardprefab, false);

		//背景を変更
		bgObject.GetComponent<UISprite>().spriteName	= isPayment ? "bg_pay" : "bg";
		//道を変更
		for (int i = 0; i < roadObjectLost.Length; ++i)
		{
			// Road sprites are numbered from 1 with a fixed "0" prefix, so the names assume at
			// most nine roads.
			roadObjectLost[i].GetComponent<UISprite>().spriteName= isPayment ? string.Format("course_pay_0{0}", i + 1) : string.Format("course_0{0}", i + 1);
		}
		//太陽
		bgSunObject.GetComponent<UISprite>().spriteName = isPayment ? "fx_bglight_pay" : "fx_bglight";
	}

	/// <summary>
	/// 最初のカード進み演出開始
	/// </summary>
	public void playForwordInStart()
	{
		playMainAnimation(MAIN_ANIMATION_IDX_FORWORD_IN_CARD);
	}

	/// <summary>
	/// カード進み演出
	/// </summary>
	public void playForwordInCard()
	{
		// Every card except the last plays on the first of the three card backs that is not
		// already animating, so up to three can overlap. If all three are busy, nothing plays, but
		// the cursor still advances. With six cards, indices 0 to 4 use this pool and index 5 uses
		// the end object.
		if(mWorkCardNum < CARD_IN_MAX_NUM - 1)
		{
			if (!forwardInCard01Obj.animation.isPlaying)
			{
				EffectGachaCardBack back = forwardInCard01Obj.GetComponent<EffectGachaCardBack>();
				back.setRarity(inCardRaritys[mWorkCardNum]);
				forwardInCard01Obj.animation.Play();
			}
			else if (!forwardInCard02Obj.animation.isPlaying)
			{
				EffectGachaCardBack back = forwardInCard02Obj.GetComponent<EffectGachaCardBack>();
				back.setRarity(inCardRaritys[mWorkCardNum]);
				forwardInCard02Obj.animation.Play();
			}
			else if (!forwardInCard03Obj.animation.isPlaying)
			{
				EffectGachaCardBack back = forwardInCard03Obj.GetComponent<EffectGachaCardBack>();
				back.setRarity(inCardRaritys[mWorkCardNum]);
				forwardInCard03Obj.animation.Play();
			}
			else
			{

			}
		}
		else
		{
			EffectGachaCardBack back = forwardInCardEndObj.GetComponent<EffectGachaCardBack>();
			back.setRarity(inCardRaritys[mWorkCardNum]);
			forwardInCardEndObj.animation.Play();
		}

		mWorkCardNum++;
	}

	/// <summary>
	/// 次へ進む
	/// </summary>
	public void playForwordInNextCard()
	{
		// This is read after playForwordInCard has incremented the cursor. Once it reaches
		// CARD_IN_MAX_NUM - 1, the finish clip plays instead of another forward clip.
		if(mWorkCardNum < CARD_IN_MAX_NUM - 1)
		{
			playMainAnimation(MAIN_ANIMATION_IDX_FORWORD_IN_CARD);
		}
		else
		{
			playMainAnimation(MAIN_ANIMATION_IDX_FORWORD_IN_CARD_FINISH);
		}
	}

	//ブラックアウト
	public void playBlackOut()
	{
		playSlideOutSkipButton();
		//ブラックアウト演出開始
		playMainAnimation(MAIN_ANIMATION_IDX_BLACK_OUT);
	}

	/// <summary>
	/// カードゲット演出
	/// </summary>
	public void playCardGet()
	{
		//カードゲット演出開始

		mWorkCardNum = 0;
		//最初のレアリティでアニメーション変える
		int idx = getInGetCardMainAnimationIdx(raritys[mWorkCardNum]);
		// The cursor was left at CARD_IN_MAX_NUM by the forward stage; from here on it counts
		// revealed cards in raritys.
		playMainAnimation(idx);
	}

	/// <summary>
	/// カードを見えないところから取って配置する
	/// </summary>
	public void changeGetCard()
	{
		// Nothing happens unless the GameCtrl instance, its current manager and its current phase
		// all exist. In that case isGetCardLoad stays false, so pauseInGetCard does not freeze the
		// clip.
		if(SingletonMonoBehaviour<GameCtrl>.Instance
			&& SingletonMonoBehaviour<GameCtrl>.Instance.currentManager
		&& SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase )
		{
			int rarity = (int)raritys[mWorkCardNum];
			GameObject getCardObj = null;
			// The rarity value indexes the card object array directly. A single-card draw uses
			// getOneCardObject; any other count uses getCardObjList.
			if(cardNum == 1)
			{
				//カードカウントが1はase２の演出用
				getCardObj = getOneCardObject[rarity];
			}
			else
			{
				getCardObj = getCardObjList[rarity];
			}
			CtrlObject ctrl = getCardObj.GetComponent<CtrlObject>();
			if(!ctrl)
			{
				ctrl = getCardObj.AddComponent<CtrlObject>();
				// The CtrlObject and its tag string are added only once per card object. intVal is
				// then overwritten on every call with the current card index.
				ctrl.strVal = "change_get_card";
			}
			ctrl.intVal = mWorkCardNum;
			isGetCardLoad = true;

			SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.currentPhase.gameObject.SendMessage("receiver", getCardObj, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// 取り出し演出を止める
	/// </summary>
	public void pauseInGetCard()
	{
		// Without a pending load this does nothing, so the reveal clip keeps playing.
		if(isGetCardLoad)
		{
			//アニメーション止める
			int idx = getInGetCardMainAnimationIdx(raritys[mWorkCardNum]);
			AnimationState aniState = getMainAnimationState(idx);
			aniState.speed = 0.0f;
		}
	}

	//カードのゲットの演出
	public void playInGetCard()
	{
		// This uses the same rarity lookup as changeGetCard, then moves the cursor on, so later
		// lookups refer to the next card.
		int rarity = (int)raritys[mWorkCardNum];
		GameObject getCardObj = null;
		if(cardNum == 1)
		{
			getCardObj = getOneCardObject[rarity];
		}
		else
		{
			getCardObj = getCardObjList[rarity];
		}

		//新規の設定を行う
		EffectGachaCard card = getCardObj.GetComponent<EffectGachaCard>();
		card.isNew = isNews[mWorkCardNum];

		//演出開始
		getCardObj.animation.Play();
		//カードのナンバーを進める
		mWorkCardNum++;
	}

	/// <summary>
	/// 次のカード開く演出
	/// </summary>
	public void playInNextGetCard()
	{
		// After the last card, a multi-card draw enables touchObj's collider, which lets touchExit
		// end the effect, and plays the list clip. A single-card draw plays no further clip here.
		if(mWorkCardNum < cardNum)
		{
			int idx = getInGetCardMainAnimationIdx(raritys[mWorkCardNum]);
			playMainAnimation(idx);
		}
		else
		{
			if (cardNum > 1 )
			{
				//ase１だったら
				touchObj.collider.enabled = true;
				playMainAnimation(MAIN_ANIMATION_IDX_CARD_LIST);
			}
		}
	}

	//レアリティ
	public enum RARITY
	{
		/// <summary>
		/// These values double as indexes into getCardObjList and getOneCardObject, so those arrays
		/// need an entry for every rarity that can occur.
		/// </summary>
		N = 0,
		R = 1,
		SR = 2,
		UR = 3,
		LR = 4,
	}

	/// <summary>
	/// メインアニメーション再生
	/// </summary>
	private void playMainAnimation(int idx)
	{
		//アニメーション再生
		gameObject.animation.Stop();

		//アニメーション名を作成
		string aniName = string.Format(MAIN_ANIMATION_NAME_FORMAT, idx);

		//再生
		gameObject.animation.Play(aniName);
	}

	/// <summary>
	/// メインアニメーションのステータスを取る
	/// </summary>
	private AnimationState getMainAnimationState(int idx)
	{
		string aniName = string.Format(MAIN_ANIMATION_NAME_FORMAT, idx);
		// The clip's state is looked up by name; changing its speed pauses or resumes that clip in
		// place.
		AnimationState aniState = gameObject.animation[aniName];
		return aniState;
	}

	/// <summary>
	/// カード取得アニメーション（ase2）が
	/// 低レアリティ用か高レアリティ用を返す
	/// </summary>
	private int getInGetCardMainAnimationIdx(RARITY rarity)
	{
		// N and R use clip 4; SR, UR and LR use clip 5.
		if((int)rarity > (int)RARITY.R)
		{
			return MAIN_ANIMATION_IDX_HIGH_RARITY_CARD_GET;
		}
		return MAIN_ANIMATION_IDX_LOW_RARITY_CARD_GET;
	}


	/// <summary>
	/// メッセージはくりレシーバー（アニメーションのおわりを受け取る）
	/// </summary>
	public void onFinishMyAnimation(GameObject obj)
	{
		// Only the skip button finishing its slide-out starts the blackout.
		if("but_skip".Equals(obj.name))
		{
			//終了演出再生
			playBlackOut();
		}
	}

	/// <summary>
	/// 全てのカード結果表示後にタッチして終了処理
	/// </summary>
	public void touchExit(GameObject obj)
	{
		// The collider works as a one-shot guard: it is switched off on the first touch, so
		// playAnimationFinish runs only once.
		if(obj.collider.enabled)
		{
			obj.collider.enabled = false;
			playAnimationFinish();
		}
	}

	//自分の「戻る」ボタンを戻す
	private void playSlideOutSkipButton()
	{
		// The same guard applies here. The button slides out and stops taking clicks only the
		// first time, even though playBlackOut calls this again.
		if(skipBtObj.collider.enabled)
		{
			//戻る」ボタンを消す
			skipBtObj.animation.Play();
			//クリックできないようにする
			skipBtObj.collider.enabled = false;
		}
	}
}
