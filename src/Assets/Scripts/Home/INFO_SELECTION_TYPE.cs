/// <summary>
/// フレンド情報で選んだ操作 (News.NEWS_TYPE と同じ番号)
/// </summary>
public static class INFO_SELECTION_TYPE
{
	public const int REQUEST_FRIEND = 3;	// フレンド申請
}
