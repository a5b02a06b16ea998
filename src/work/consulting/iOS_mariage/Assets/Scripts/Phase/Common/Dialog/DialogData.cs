/// <summary>
/// ダイアログDBの行番号 (setDialogData の dialog_db_idx)
/// </summary>
public static class DialogData
{
	public static class ID
	{
		public const int FRIEND_AGREE_RESULT = 7;		// フレンド申請を承認した
		public const int FRIEND_REJECT_RESULT = 8;		// フレンド申請を拒否した
		public const int FRIEND_CANCEL_CONFIRM = 9;		// フレンド申請を取り消すか
		public const int FRIEND_CANCEL_RESULT = 10;		// フレンド申請を取り消した
	}
}
