// Stand-in for the game's native iOS/Android bridge (NativeUtility): no native dialog, no clipboard.
public class NativeUtility
{
	static NativeUtility sInstance;
	public static NativeUtility Instance { get { if (sInstance == null) sInstance = new NativeUtility(); return sInstance; } }

	// The native dialog would answer OnNativeDialogSubmit / OnNativeDialogCancel to the named object; none is shown.
	public void showSelectDialog(string objectName, string title, string message, string ok, string cancel) { }

	public void setClipBoard(string text) { }
}
