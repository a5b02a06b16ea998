/// <summary>
/// ダイアログDBの行番号 (setDialogData の dialog_db_idx)
/// </summary>
public static class DialogData
{
	/// <summary>
	/// Each ID is a const alias of a DB_DIALOG constant, so its number follows that constant and
	/// stays usable in switch cases and attribute arguments.
	/// </summary>
	public static class ID
	{
		public const int FRIEND_AGREE_RESULT = DB_DIALOG.FRIEND_PENDING_CONFIRM_AGREE_COMPLETE;		// フレンド申請を承認した
		public const int FRIEND_REJECT_RESULT = DB_DIALOG.FRIEND_PENDING_CONFIRM_REJECT_COMPLETE;		// フレンド申請を拒否した
		public const int FRIEND_CANCEL_CONFIRM = DB_DIALOG.FRIEND_REQUEST_LIST_CANCEL_CONFIRM;		// フレンド申請を取り消すか
		public const int FRIEND_CANCEL_RESULT = DB_DIALOG.FRIEND_REQUEST_LIST_CANCEL_COMPLETE;		// フレンド申請を取り消した
	}
}
