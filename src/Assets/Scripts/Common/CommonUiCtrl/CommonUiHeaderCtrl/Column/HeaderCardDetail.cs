/*
 * Card-detail header: a HeaderFrame that also writes a school name into its label_high_school_name
 * label.
 */
using UnityEngine;

public class HeaderCardDetail : HeaderFrame {
	public const string PREFAB_PATH = "Prefabs/Common/Header/HeaderCardDetail";

	public void setLabelHighSchoolName(string text) {
		widgetCtrl.setLabel("label_high_school_name", text);
	}
}
