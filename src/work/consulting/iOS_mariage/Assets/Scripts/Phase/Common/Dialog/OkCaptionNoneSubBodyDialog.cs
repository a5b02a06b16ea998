/// <summary>
/// OK dialog with an extra "label_sub_body" label, read and written through widgetCtrl by the
/// subbody property or setLabelSubBody.
/// </summary>
public class OkCaptionNoneSubBodyDialog : OkDialog
{
	public const string PREFAB_PATH = "Prefabs/Common/Dialog/OkCaptionNoneSubBodyDialog";

	private const string LABEL_NAME_SUB_BODY = "label_sub_body";

	//------------------------------------------------
	// プロパティ関係
	//------------------------------------------------
	public string subbody 
	{
		get
		{
			return this.widgetCtrl.getLabel(LABEL_NAME_SUB_BODY).text;
		}
		set
		{ 
			this.widgetCtrl.setLabel(LABEL_NAME_SUB_BODY, value);
		}
	}
	//------------------------------------------------
	// 各種メソッド群
	//------------------------------------------------
	// テキストをセットする
	public void setLabelSubBody(string label_text)
	{
		widgetCtrl.setLabel(LABEL_NAME_SUB_BODY, label_text);
	}
}
