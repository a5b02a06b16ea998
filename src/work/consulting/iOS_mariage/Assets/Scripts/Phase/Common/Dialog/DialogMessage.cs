/// <summary>
/// ダイアログDBの行番号 (メッセージIDの番号)
/// </summary>
public static class DialogMessage
{
	/// <summary>
	/// NB033_SELECT_CARD uses the CARD_SALE_FAILURE row.
	/// </summary>
	public static class MESSAGE_ID
	{
		public const int NB031_SALE_CONFIRM = DB_DIALOG.CARD_SALE_CONFIRM;		// 売却確認
		public const int NB032_SALE_CONFIRM_SR = DB_DIALOG.CARD_SALE_CONFIRM_SR;	// SR以上を含む売却確認
		public const int NB033_SELECT_CARD = DB_DIALOG.CARD_SALE_FAILURE;		// カードを選択してください
	}
}
