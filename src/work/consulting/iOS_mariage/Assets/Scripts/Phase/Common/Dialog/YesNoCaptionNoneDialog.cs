/// <summary>
/// Yes/no dialog variant that only sets its own prefab path.
/// </summary>
public class YesNoCaptionNoneDialog : YesNoDialog
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/YesNoCaptionNoneDialog";
}
