/*
 * Window that reads and writes the caption and body labels of widgetCtrl by fixed label names. The
 * properties and the set methods write the same labels, so either can be used. The getters read
 * the text of the label that widgetCtrl.getLabel returns for each name.
 */
using UnityEngine;

public class FrameWindow : BaseWindow {
	public static string PREFAB_PATH = "Prefabs/Common/Dialog/FrameWindow";
	
	private const string LABEL_NAME_CAPTION = "label_caption";
	private const string LABEL_NAME_BODY = "label_body";

	//------------------------------------------------
	// プロパティ関係
	//------------------------------------------------
	public string caption 
	{
		get
		{
			return this.widgetCtrl.getLabel (LABEL_NAME_CAPTION).text;
		}
		set
		{ 
			this.widgetCtrl.setLabel(LABEL_NAME_CAPTION, value);
		}
	}
	public string body 
	{
		get
		{
			return this.widgetCtrl.getLabel (LABEL_NAME_BODY).text;
		}
		set
		{ 
			this.widgetCtrl.setLabel(LABEL_NAME_BODY, value);
		}
	}
	
	//------------------------------------------------
	// 各種メソッド群
	//------------------------------------------------
	// テキストをセットする
	public void setLabelCaption(string label_text)
	{
		this.widgetCtrl.setLabel(LABEL_NAME_CAPTION, label_text);
	}	
	public void setLabelBody(string label_text)
	{
		this.widgetCtrl.setLabel(LABEL_NAME_BODY, label_text);
	}
}
