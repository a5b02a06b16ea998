/// <summary>
/// Dialog with one OK button that Awake sets up with 0 and DLG_BT_OK by default; setDialogData
/// fills its texts from a dialog table row.
/// </summary>
public class OkDialog : DialogWindow
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/OkDialog";


	//----------------------------------------------------
	// public
	//----------------------------------------------------
	protected override void Awake()
	{
		base.Awake ();
		
		// OK！をデフォルトにしておこう
		this.setCtrlTypeOkBt(0, DialogWindow.DLG_BT_OK);
	}

	// テキストを自動で出し分ける版
	public void setDialogData(int dialog_db_idx)
	{
		// Caption, body and OK button texts all come from the same dialog_db_idx row.
		DataFrameCtrl dataFrameCtrl = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
		this.setLabelCaption(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.CAPTION));
		this.setLabelBody(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BODY));
		this.setLabelOkBt(dataFrameCtrl.getDialogStrVal(dialog_db_idx, DB_DIALOG.BT_NAME_OK));
	}
}
