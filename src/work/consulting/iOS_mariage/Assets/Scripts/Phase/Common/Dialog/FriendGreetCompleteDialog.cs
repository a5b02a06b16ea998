/*
 * OK dialog for a completed friend greeting that fills its caption, body, sub body and button
 * texts from the dialog table.
 */
using System;

public class FriendGreetCompleteDialog : OkDialog
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/FriendGreetCompleteDialog";

	public const string EVENT_BT_OK = "FriendGreetCompleteDialog_EventButtonOk";

	private const string LABEL_NAME_BODY_SUB = "label_body_sub";

	//------------------------------------------------
	// 各種メソッド群
	//------------------------------------------------
	public void setDialogData(int dialog_db_idx, string friend_name, int before_fp, int after_fp)
	{
		DataFrameCtrl dataFrameCtrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		this.setLabelCaption(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.CAPTION));
		// The body entry's {0} takes the friend name.
		this.setLabelBody(String.Format(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BODY), friend_name));
		// The sub body entry's {0} takes before_fp and {1} takes after_fp; for example, values 10
		// and 15 fill those two slots in that order.
		this.setLabelBodySub(String.Format(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.SUB_BODY), before_fp, after_fp));
		this.setLabelOkBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_OK));
		// Passes the OK button object, 0 and EVENT_BT_OK to Util.setCtrlObjectParam.
		Util.setCtrlObjectParam(this.mDlgBtOkObj, 0, EVENT_BT_OK);
	}
	public void setLabelBodySub(string label_text)
	{
		this.widgetCtrl.setLabel(LABEL_NAME_BODY_SUB, label_text);
	}
}
