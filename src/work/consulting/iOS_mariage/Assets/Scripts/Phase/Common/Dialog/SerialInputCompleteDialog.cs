/// <summary>
/// OK dialog variant that only sets its own prefab path.
/// </summary>
public class SerialInputCompleteDialog : OkDialog
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/SerialInputCompleteDialog";
}
