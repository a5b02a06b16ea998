/// <summary>
/// ダイアログのボタン設定 (DialogWindow.setCtrlType**Bt の int_val)
/// </summary>
public static class Dialog
{
	public static class CTRL_TYPE
	{
		public const int OVERRAY = 1;	// 他のダイアログに重ねて出す
	}
}
