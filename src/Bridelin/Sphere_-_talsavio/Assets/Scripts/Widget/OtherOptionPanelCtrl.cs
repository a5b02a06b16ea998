/*
 * Sets up the other-options panel in Start. It tags the code issue and code input buttons with
 * event names and points the BGM and SE sliders at the stored volumes. Slider changes write the
 * new volume back to local data and SoundCtrl. isStarted stays false until the end of the frame
 * after setup, so the test sound plays only for changes made after that point.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// その他メニューパネルコントローラ
/// </summary>
public class OtherOptionPanelCtrl : WidgetCollectionCtrl
{
	public const string EVENT_BT_ISSUE = "OtherOptionPanelCtrl_EventButtonIssue";
	public const string EVENT_BT_IMPUT = "OtherOptionPanelCtrl_EventButtonImput";

	/// <summary>
	/// プレハブファイルのパス
	/// </summary>
	public static string PREFAB_PATH = "Prefabs/Home/Ctrl/OtherOptionPanel";

	private bool isStarted;

	/// <summary>
	/// コンポーネント"Awake"
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
	}


	IEnumerator Start()
	{
		isStarted = false;
		
		GameObject bt_issue_obj = Util.findChildRecursion( transform, "bt_code_issue" );
		CtrlObject ctrl_issue = bt_issue_obj.GetComponent<CtrlObject>();
		ctrl_issue.intVal = 0;
		ctrl_issue.strVal = EVENT_BT_ISSUE;

		GameObject bt_imput_obj = Util.findChildRecursion( transform, "bt_code_imput" );
		CtrlObject ctrl_imput = bt_imput_obj.GetComponent<CtrlObject>();
		ctrl_imput.intVal = 0;
		ctrl_imput.strVal = EVENT_BT_IMPUT;

		//
		// サウンドのスライダー初期化
		//
		{
			UISlider bgmSlider = getSlider( "slider_bgm" );
			// Volumes are kept as 0 to 100 and slider values as 0 to 1, so a volume of 75 sets
			// 0.75, and anything outside the range is clamped.
			bgmSlider.sliderValue = Mathf.Clamp01( SoundCtrl.bgmVolume / 100f );
			bgmSlider.eventReceiver = gameObject;
			bgmSlider.onValueChange = OnSliderChangeBgm;
		}
		{
			UISlider seSlider = getSlider( "slider_se" );
			seSlider.sliderValue = Mathf.Clamp01( SoundCtrl.seVolume / 100f );
			seSlider.eventReceiver = gameObject;
			seSlider.onValueChange = OnSliderChangeSe;
		}

		yield return new WaitForEndOfFrame();
		isStarted = true;
		yield break;
	}

	void OnSliderChangeBgm( float step_value )
	{
		// Rounds back to a whole percent, so a slider at 0.333 stores 33.
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.bgmVolume = Mathf.RoundToInt( step_value * 100f );
		SoundCtrl.bgmVolume = Mathf.RoundToInt( step_value * 100f );
		if( isStarted )
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
	}

	void OnSliderChangeSe( float step_value )
	{
		SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.seVolume = Mathf.RoundToInt( step_value * 100f );
		SoundCtrl.seVolume = Mathf.RoundToInt( step_value * 100f );
		if ( isStarted )
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe( SoundDefine.SOUND_ID.SE_01 );
	}

}
