/*
 * Shows and hides modal dialogs as a scene singleton. attach loads the prefab once under a target
 * object, and Awake finds the "BgFade" background and the "DialogRoot" parent. registDialog
 * creates a dialog prefab under that root and returns its component's instance ID, which is the
 * handle for every later get, play and release call. playInDialog and playOutDialog run the
 * dialog's and the background's tweens, then start playDialogAfter, which disables touch on the
 * current manager until that dialog stops animating. isFinishInit turns true in Start, which runs
 * after Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 共通Dialog制御クラス
/// </summary>
public class CommonUiDialogCtrl : SingletonMonoBehaviour<CommonUiDialogCtrl>
{
	public static string PREFAB_PATH = "Prefabs/Common/CommonUiDialog";

	#region // フィールド
	/// <summary>
	/// 管理イージングエフェクトリスト
	/// </summary>
	protected	List<BaseUiTween>	mUiTweenList = null;

	/// <summary>
	/// バックグラウンドオブジェクト
	/// </summary>
	private	GameObject	mBackgroundObject	= null;

	/// <summary>
	/// ダイアログ用親オブジェクト
	/// </summary>
	private GameObject	mDialogRootObject	= null;

	/// <summary>
	/// ダイアログリスト
	/// </summary>
	private	List<BaseWindow>	mDialogList = null;

	/// <summary>
	/// 初期化済みか
	/// </summary>
	public	bool	isFinishInit	{ get; private set; }

	#endregion // フィールド

	#region プロパティ
	/// <summary>
	/// バックグラウンド用BaseUiTween
	/// </summary>
	private	BaseUiTween	backgroundTween
	{
		// The component is fetched on every access rather than cached.
		get { return mBackgroundObject.GetComponent<BaseUiTween>(); }
	}
	#endregion // プロパティ
	
	#region // Unity関数

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// When CheckInstance returns false, the rest of setup is skipped and the lists and objects
		// below stay null.
		if (!CheckInstance())
		{
			return;
		}

		isFinishInit		= false;

		// 監理リスト生成
		mUiTweenList = new List<BaseUiTween>(transform.GetComponentsInChildren<BaseUiTween>());
		// バックグラウンド取得
		mBackgroundObject		= Util.findChildRecursion(transform, "BgFade");
		// ダイアログ用親取得
		mDialogRootObject		= Util.findChildRecursion(transform, "DialogRoot");

		// ダイアログ用リスト生成
		mDialogList	= new List<BaseWindow>();
	}
	
	/// <summary>
	/// OnDestroy
	/// </summary>
	private void OnDestroy()
	{
		// 管理リスト破棄
		mUiTweenList		= null;

		// バックグラウンド破棄
		mBackgroundObject	= null;

		// ダイアログ用親破棄
		mDialogRootObject	= null;

		// ダイアログ用リスト破棄
		if (mDialogList != null)
		{
			mDialogList.Clear();
		}
		mDialogList	= null;
	}

	/// <summary>
	/// Start
	/// </summary>
	private IEnumerator Start ()
	{
		// Set here rather than in Awake, so anything polling it knows that Awake has finished.
		isFinishInit		= true;
		yield break;
	}
	#endregion // Unity関数

	/// <summary>
	/// 指定オブジェクトに公開されているGameObjectをアタッチさせる
	/// </summary>
	public static void attach(GameObject target)
	{
		// 初期化済みならインスタンスを生成しない
		if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance != null)
		{
			return;
		}

		// This is reached only when no instance exists yet. The name is reset to the prefab's name
		// so it does not carry Unity's "(Clone)" suffix.
		string path = PREFAB_PATH;
		var tmp			= Resources.Load(path) as GameObject;
		var obj			= NGUITools.AddChild(target, tmp);
		obj.name		= tmp.name;
	}

	/// <summary>
	/// ダイアログを取得する
	/// </summary>
	public BaseWindow	getDialog(int dialog_id)
	{
		// A linear search by Unity instance ID, so an unknown or released ID gives null.
		return mDialogList.Find(x => x.GetInstanceID() == dialog_id);
	}

	/// <summary>
	/// ダイアログを取得する(指定型でキャスト)
	/// </summary>
	public T	getDialog<T>(int dialog_id) where T : BaseWindow
	{
		return getDialog(dialog_id) as T;
	}

	/// <summary>
	/// ダイアログが登録済みか
	/// </summary>
	public bool	isRegistDialog(int dialog_id)
	{
		return (getDialog(dialog_id) != null);
	}

	/// <summary>
	/// ダイアログの登録
	/// </summary>
	public int	registDialog(string prefab_path)
	{
		var tmp				= Resources.Load(prefab_path, typeof(GameObject)) as GameObject;
		var obj				= NGUITools.AddChild(mDialogRootObject, tmp);
		obj.name			= tmp.name;
		var data	= obj.GetComponent<BaseWindow>();
		mDialogList.Add(data);
		// Each call makes a new object, so registering the same path twice gives two dialogs with
		// different IDs.
		return data.GetInstanceID();
	}

	/// <summary>
	/// ダイアログの破棄
	/// </summary>
	public void	releaseDialog(int dialog_id)
	{
		var data	= getDialog(dialog_id);
		if (data == null)
		{
			return;
		}
		// Unknown IDs return early, and a known one is destroyed and dropped from the list.
		NGUITools.Destroy(data.gameObject);
		mDialogList.Remove(data);
	}

	/// <summary>
	/// 全ダイアログの破棄
	/// </summary>
	public void	releaseDialogAll()
	{
		if (backgroundTween.isIn)
		{
			backgroundTween.playOut();
		}

		// The loop runs backwards because releaseDialog removes each entry from mDialogList while
		// it is being walked.
		for (int i = mDialogList.Count - 1; i >= 0; i--)
		{
			releaseDialog(mDialogList[i].GetInstanceID());
		}

		mDialogList.Clear();
	}

	/// <summary>
	/// ダイアログの開始
	/// </summary>
	public void	playInDialog(int dialog_id)
	{
		playInDialog(dialog_id, true);
	}

	/// <summary>
	/// ダイアログの開始
	/// </summary>
	public void	playInDialog(int dialog_id, bool is_view_back)
	{
		var data	= getDialog(dialog_id);
		if (data == null)
		{
			return;
		}

		// A dialog that is already shown is left alone, so a repeat call neither replays the intro
		// nor starts a second touch-lock coroutine.
		if (!isInDialog(dialog_id))
		{
			// 背景の表示
			if (is_view_back && !backgroundTween.isIn)
			{
				backgroundTween.playIn();
			}

			// ダイアログのintro
			data.playIn();

			StartCoroutine(playDialogAfter(dialog_id));
		}
	}

	/// <summary>
	/// ダイアログの終了
	/// </summary>
	public void	playOutDialog(int dialog_id)
	{
		if (isInDialog(dialog_id))
		{
			// Passing false also fades the background out.
			playOutDialog(dialog_id, false);
		}
	}

	/// <summary>
	/// ダイアログの終了
	/// </summary>
	public void	playOutDialog(int dialog_id, bool is_view_back)
	{
		var data	= getDialog(dialog_id);
		if (data == null)
		{
			return;
		}

		// When is_view_back is true the background stays shown. When it is false and the
		// background is shown, the background fades out.
		if (!is_view_back && backgroundTween.isIn)
		{
			backgroundTween.playOut();
		}

		data.playOut();

		StartCoroutine(playDialogAfter(dialog_id));
	}

	/// <summary>
	/// ダイアログ終了後の処理
	/// </summary>
	private IEnumerator	playDialogAfter(int dialog_id)
	{
		// 背面を触れないようにする
		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchDisable();

		// Touch stays disabled while the dialog's isPlay is true. If the dialog is released in the
		// meantime, getDialog gives null, the loop ends and touch is enabled again.
		while (isPlayDialog(dialog_id))
		{
			yield return null;
		}

		SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.touchEnable();
	}

	/// <summary>
	/// ダイアログがアニメーション中か
	/// </summary>
	public bool	isPlayDialog(int dialog_id)
	{
		var data	= getDialog(dialog_id);
		if (data == null)
		{
			return false;
		}
		return data.isPlay;
	}

	/// <summary>
	/// ダイアログがアニメーション中か
	/// </summary>
	public bool	isPlayDialog()
	{
		// True if any registered dialog is animating. With an empty list it is false.
		return mDialogList.FindIndex(x => x.isPlay) >= 0;
	}

	/// <summary>
	/// ダイアログの表示状態か
	/// </summary>
	public bool	isInDialog(int dialog_id)
	{
		var data	= getDialog(dialog_id);
		// Unity's bool conversion also treats a destroyed component as not shown.
		if (!data)
		{
			return false;
		}
		return data.isIn;
	}

	/// <summary>
	/// ダイアログのテキストをバインドする
	/// </summary>
	public void	bindDialogText(int dialog_idx, int dialog_db_idx)
	{
		// The first argument chooses the field: 0 gives the caption and 1 gives the body, both for
		// the same database row.
		string	caption_str	= SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(0, dialog_db_idx);
		string	body_str	= SingletonMonoBehaviour<DataFrameCtrl>.Instance.getDialogStrVal(1, dialog_db_idx);
		// getDialog<FrameWindow> gives null when the window is not a FrameWindow.
		FrameWindow	data	= getDialog<FrameWindow>(dialog_idx);
		data.caption	= caption_str;
		data.body		= body_str;
	}
}
