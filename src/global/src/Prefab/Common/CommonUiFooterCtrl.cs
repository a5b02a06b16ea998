/*
 * Drives the shared footer bar as a singleton: attach loads its prefab once, and Awake gathers
 * every child BaseUiTween so that playIn, playOut and isPlay act on them as a group. receiver
 * takes button messages and branches on the CtrlObject's strVal. The four navigation buttons
 * change phase within the home scene, or fade out and load the home scene from anywhere else. The
 * menu button registers a FooterMenuDialog through CommonUiDialogCtrl and stores its handle in
 * mFooterMenuDialogId, where -1 means no menu is open. Menu items and the close button first run
 * playOutFooterDialog, which waits for the out animation, releases the dialog and resets the
 * handle. Only then does footerDialogBtProc act on the chosen item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 共通フッター制御クラス
/// </summary>
public class CommonUiFooterCtrl : SingletonMonoBehaviour<CommonUiFooterCtrl>
{

	public static string PREFAB_PATH = "Prefabs/Common/CommonUiFooter";

#region // フィールド
	/// <summary>
	/// 管理イージングエフェクトリスト
	/// </summary>
	private List<BaseUiTween>	mUiTweenList = null;

	/// <summary>
	/// フッターボタンリスト
	/// </summary>
	private List<GameObject>	mUiShortcutButtonList = null;

	/// <summary>
	/// 初期化済みか
	/// </summary>
	public bool		isFinishInit	{ get; private set; }

	/// <summary>
	/// 表示状態か
	/// </summary>
	public bool		isVisible	{ get; private set; }

	/// <summary>
	/// フッターメニュー表示用ダイアログID
	/// </summary>
	private int		mFooterMenuDialogId;

	/// <summary>
	/// バナーオブジェクト
	/// </summary>
	private GameObject mFooterBannerObj;
#endregion // フィールド
	
	/// <summary>
	/// アニメーションしているか
	/// </summary>
	public bool	isPlay
	{
		// True while any managed tween is playing. With no tweens it is false.
		get { return mUiTweenList.FindIndex(x => x.isPlay) >= 0; }
	}

#region // Unity関数

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		if (!CheckInstance())
		{
			return;
		}

		// 管理リスト生成
		mUiTweenList = new List<BaseUiTween>();
		// The tweens are collected only once, so tweens added under the footer later are not
		// driven by playIn or playOut.
		foreach (var tween in transform.GetComponentsInChildren<BaseUiTween>())
		{
			mUiTweenList.Add(tween);
		}

		// バナーオブジェクト
		mFooterBannerObj	= Util.findChildRecursion(transform, "sprite_banner");

		isFinishInit	= false;
		// -1 is the "no menu dialog" sentinel that the menu button checks and that
		// playOutFooterDialog restores.
		mFooterMenuDialogId	= -1;

		// ボタンリスト生成
		mUiShortcutButtonList	= new List<GameObject>();
	}

	/// <summary>
	/// Start
	/// </summary>
	private IEnumerator Start ()
	{
		// Set after Awake, so a caller polling it knows setup is done.
		isFinishInit	= true;
		yield break;
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	private void OnDestroy()
	{
		if (mUiShortcutButtonList != null)
		{
			mUiShortcutButtonList.Clear();
		}
	}
#endregion // Unity関数

	/// <summary>
	/// 指定オブジェクトに公開されているGameObjectをアタッチさせる
	/// </summary>
	public static void attach(GameObject target)
	{
		// 初期化済みならインスタンスを生成しない
		if (SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance != null)
		{
			return;
		}

		string path = PREFAB_PATH;
		// The name is reset so the instance does not keep Unity's "(Clone)" suffix.
		var tmp			= Resources.Load(path) as GameObject;
		var obj			= NGUITools.AddChild(target, tmp);
		obj.name		= tmp.name;
	}

	/// <summary>
	/// フッター表示
	/// </summary>
	public void	playIn()
	{
		foreach (var tween in mUiTweenList)
		{
			tween.playIn();
		}
	}

	/// <summary>
	/// フッター非表示
	/// </summary>
	public void	playOut()
	{
		foreach (var tween in mUiTweenList)
		{
			tween.playOut();
		}
	}

	/// <summary>
	/// フッター非表示
	/// </summary>
	public void	playOutAndBanner()
	{
		// This only calls playOut and does not touch the banner; setVisibleBanner is what toggles
		// the banner.
		playOut();
	}

	/// <summary>
	/// アタッチしているボタンのメッセージレシーバ
	/// </summary>
	public void receiver(GameObject obj)
	{
		// ダイアログ演出中はボタンを受け付けない
		if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog())
		{
			// While any dialog is playing its in or out animation, every footer button, menu items
			// included, is ignored.
			return;
		}

		// strVal picks the button, and for menu items intVal carries the
		// FooterMenuDialog.BUTTON_TYPE.
		var ctrl	= obj.GetComponent<CtrlObject>();

		// マネージャー取得
		var manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// フェード呼び出し可能か
		bool	isCallPhasePlayable	= SingletonMonoBehaviour<GameCtrl>.Instance.currentLevelName.Equals(HomeManager.SCENE_NAME);

		// 入力によってフェーズ遷移を行う
		switch (ctrl.strVal)
		{
			// In the home scene only the phase changes. Elsewhere the screen fades out and the
			// home scene loads with the target phase; for example, the deck button outside home
			// calls changeScene(HomeManager.SCENE_NAME, "TeamMenuPhase").
			case "com_bt_00_home":	// ホームボタン
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					if (isCallPhasePlayable)
					{
						manager.changePhase("HomePhase");
					}
					else
					{
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
						manager.changeScene(HomeManager.SCENE_NAME, "HomePhase");
					}
				}
				break;
			case "com_bt_01_deck":	// デッキボタン
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					if (isCallPhasePlayable)
					{
						manager.changePhase("TeamMenuPhase");
					}
					else
					{
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
						manager.changeScene(HomeManager.SCENE_NAME, "TeamMenuPhase");
					}
				}
				break;
			case "com_bt_02_gacha":	// ガチャボタン
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					if (isCallPhasePlayable)
					{
						manager.changePhase("GachaSelectPhase");
					}
					else
					{
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
						manager.changeScene(HomeManager.SCENE_NAME, "GachaSelectPhase");
					}
				}
				break;
			case "com_bt_03_shop":	// ショップボタン
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					if (isCallPhasePlayable)
					{
						manager.changePhase("ShopPhase");
					}
					else
					{
						SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
						manager.changeScene(HomeManager.SCENE_NAME, "ShopPhase");
					}
				}
				break;
			case "com_bt_04_menu":	// メニューボタン
				{
					// The menu opens only when no menu dialog is registered, so presses while it
					// is open do nothing, not even a sound.
					if (mFooterMenuDialogId == -1)
					{
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
						mFooterMenuDialogId	= SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/FooterMenuDialog");
						if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mFooterMenuDialogId))
						{
							SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mFooterMenuDialogId);
						}
					}
				}
				break;
			case "footer_menu_bt":	// フッターメニュー
				{
					// Ignored while the menu animates, so a press during its intro or outro cannot
					// start a second close.
					if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mFooterMenuDialogId))
					{
						StartCoroutine(footerDialogBtProc((FooterMenuDialog.BUTTON_TYPE)ctrl.intVal));
					}
				}
				break;
			case "footer_menu_close_bt":
				{
					// The same guard applies, so close cannot run twice while the dialog is still
					// sliding out.
					if (!SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mFooterMenuDialogId))
					{
						SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
						StartCoroutine(playOutFooterDialog(mFooterMenuDialogId));
					}
				}
				break;
		}
	}

	/// <summary>
	/// フッターダイアログの終了
	/// </summary>
	private	IEnumerator	playOutFooterDialog(int dialog_id)
	{
		// ダイアログの終了
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_id);
		// The loop waits for the out animation to end before releasing, because releaseDialog
		// destroys the object at once.
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(dialog_id))
		{
			yield return null;
		}
		// ダイアログを削除
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(dialog_id);
		// Resetting to -1 lets the menu button open a new dialog.
		mFooterMenuDialogId	= -1;
	}

	/// <summary>
	/// フッターダイアログのボタン処理
	/// </summary>
	private IEnumerator footerDialogBtProc(FooterMenuDialog.BUTTON_TYPE button_type)
	{
		// The manager is captured before the close coroutine runs and used after it.
		BaseManager	manager	= SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
		// ダイアログの終了
		yield return StartCoroutine(playOutFooterDialog(mFooterMenuDialogId));
		switch (button_type)
		{
			case FooterMenuDialog.BUTTON_TYPE.INVITE:
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("InviteMenuPhase");	// 招待画面
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.BEGINNER:
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("CampainBeginnerListPhase");	// ビギナーキャンペーン
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.SERIAL:
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("CampaignSerialInputPhase");	// シリアル入力キャンペーン
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.COMEBACK:
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// openWebView is given a key string: "comeback" here, and "privacy",
					// "user_policy" and "law" below.
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("comeback");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.FRIEND:	// フレンド選択へ
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("FriendMenuPhase");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.SETTING:	// 設定画面へ
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("OtherMenuPhase");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.ALBUM:	// 図鑑へ
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					manager.changePhase("DictionaryListPhase");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.HELP:	// ヘルプへ
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// footerDialogBtProc finishes only after the tutorial startup below has
					// completed.
					yield return StartCoroutine(startTutorial());
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.PRIVACY_POLICY:	// アプリに関するプライバシーポリシー
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("privacy");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.USER_POLICY:	// 利用規約
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("user_policy");
				}
				break;
			case FooterMenuDialog.BUTTON_TYPE.LAW:	// 特定商取引法
				{
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					SingletonMonoBehaviour<WebViewCtrl>.Instance.openWebView("law");
				}
				break;
		}
	}

	/// <summary>
	/// チュートリアル起動
	/// </summary>
	private IEnumerator	startTutorial()
	{
		SingletonMonoBehaviour<FadeEffectCtrl>.Instance.fadeOut();
		// The footer is hidden through the singleton instance rather than through this object
		// directly.
		SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();

		// 初期化されていなければ初期化する
		if (!SingletonMonoBehaviour<TutorialCtrl>.Instance.isInit)
		{
			// Initialization is started, then isInit is polled once per frame. replayTutorial and
			// changeNextPhase run only once the tutorial is ready.
			SingletonMonoBehaviour<TutorialCtrl>.Instance.initTutorial();
			while (!SingletonMonoBehaviour<TutorialCtrl>.Instance.isInit)
			{
				yield return null;
			}
		}
		SingletonMonoBehaviour<TutorialCtrl>.Instance.replayTutorial();
		SingletonMonoBehaviour<TutorialCtrl>.Instance.changeNextPhase();
	}

	/// <summary>
	/// アプリバナーの表示のセット
	/// </summary>
	public void	setVisibleBanner(bool is_visible)
	{
		// Shows or hides the "sprite_banner" object found in Awake by setting it active or
		// inactive.
		NGUITools.SetActive(mFooterBannerObj, is_visible);
	}
}
