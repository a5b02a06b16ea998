/// <summary>
/// 曜日レースの曜日 (サーバの week_type)
/// </summary>
public enum WEEK_TYPE
{
	/// <summary>
	/// Sunday is 0 to match the server's week_type. Reordering members shifts every value after it.
	/// </summary>
	SUNDAY = 0,
	MONDAY,
	TUESDAY,
	WEDNESDAY,
	THURSDAY,
	FRIDAY,
	SATURDAY,
}
