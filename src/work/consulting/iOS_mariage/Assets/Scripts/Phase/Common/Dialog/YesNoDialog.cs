/// <summary>
/// Two-button dialog whose setDialogData fills the caption, body, yes label and no label from one
/// dialog table row.
/// </summary>
public class YesNoDialog : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/YesNoDialog";

	//----------------------------------------------------
	// public
	//----------------------------------------------------
	// テキストを自動で出し分ける版
	public void setDialogData(int dialog_db_idx)
	{
		DataFrameCtrl dataFrameCtrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		this.setLabelCaption(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.CAPTION));
		this.setLabelBody(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BODY));
		this.setLabelYesBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_YES));
		this.setLabelNoBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_NO));
	}
}
