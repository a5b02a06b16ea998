/*
 * Gives home phases a shared error dialog. requestFailure opens an OK dialog showing the failed
 * request's title and message. receiver handles that dialog's OK button: it plays a sound effect,
 * closes the dialog, waits for the close to finish and releases it. mCommonErrorDialogId links the
 * two calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* 家 */
public class BaseHomePhase : BasePhase{

	protected const string DLG_BT_COMMON_ERROR_OK = "BasePhase_DialogCommonErrorOk";

	/// <summary>
	/// Id of the single error dialog; requestFailure releases any previous one first, so a new
	/// failure replaces it.
	/// </summary>
	protected int mCommonErrorDialogId = 0;
	
	public virtual IEnumerator receiver ( GameObject obj ){
		
		CtrlObject ctrl = obj.GetComponent<CtrlObject>();
		
		switch( ctrl.strVal){
		  case DLG_BT_COMMON_ERROR_OK:
			SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mCommonErrorDialogId);
			// Waits each frame until the dialog stops playing, so it is not released
			// mid-animation.
			while(true){
				if(SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(mCommonErrorDialogId)){
					yield return null;
				} else {
					break;
				}
			}
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mCommonErrorDialogId);
			break;
		}
		yield break;
	}

    /// <summary>
	/// リクエスト失敗
    /// </summary>
	/// <param name="nobj">Nobj.</param>
	public virtual void requestFailure(RequestBase nobj){
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mCommonErrorDialogId);
		mCommonErrorDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/OkDialog");
		OkDialog dialog_script = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<OkDialog>(mCommonErrorDialogId);
		dialog_script.caption = nobj.head.err_title;
		dialog_script.body = nobj.head.err_msg;
		dialog_script.setCtrlTypeOkBt(0,DLG_BT_COMMON_ERROR_OK);		
		SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mCommonErrorDialogId,true);
	}

}
