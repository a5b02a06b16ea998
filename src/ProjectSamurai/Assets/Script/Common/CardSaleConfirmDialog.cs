/*
 * A yes/no confirmation for selling a card. setDialogData fills the caption, body, sub-body and
 * button labels from the dialog table row at dialog_db_idx, and tags each button with its own
 * event name.
 */
using UnityEngine;

public class CardSaleConfirmDialog : YesNoDialog
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/CardSaleConfirmDialog";
	
	public const string EVENT_BT_YES = "CardSaleConfirmDialog_EventButtonYes";
	
	public const string EVENT_BT_NO = "CardSaleConfirmDialog_EventButtonNo";	
	
	private const string LABEL_NAME_BODY_SUB = "label_body_sub";
    
    public void setDialogData(int dialog_db_idx, string target_text, int now_money, int get_money)
    {
        DataFrameCtrl dataFrameCtrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

        setLabelCaption(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.CAPTION));
        // In the body text, {0} is the card text and {1} is the money gained.
        setLabelBody(string.Format(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BODY), target_text, get_money));
        // The sub-body shows money before and after the sale, with the total clamped to
        // 0..99999999, so 99999000 plus 5000 is shown as 99999999.
        setLabelBodySub(string.Format(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.SUB_BODY), now_money, Mathf.Clamp(now_money + get_money, 0, 99999999)));
        setLabelYesBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_YES));
        setLabelNoBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_NO));

		Util.setCtrlObjectParam( mDlgBtYesObj, 0, EVENT_BT_YES );
		Util.setCtrlObjectParam( mDlgBtNoObj, 0, EVENT_BT_NO );
	}

	public void setLabelBodySub(string label_text)
	{
		widgetCtrl.setLabel( LABEL_NAME_BODY_SUB, label_text );
	}
}
