/*
 * Tints or fades a whole NGUI hierarchy at once. Awake collects the panels and widgets on this
 * object and its children; color is pushed to the widgets, and alpha to both widgets and panels.
 */
using UnityEngine;
using System.Collections.Generic;


public class WidgetColorCtrl : MonoBehaviour
{
	private Color mColor = Color.white;

	private List<UIPanel> mPanelList;
	
	private List<UIWidget> mWidgetList;

	public Color color 
	{ 
		get
		{ 
			return mColor; 
		}
		set
		{
			// An unchanged color is skipped, and panels are not touched by color.
			if ( !mColor.Equals(value) )
			{
				mColor = value;

				foreach ( UIWidget widget in mWidgetList )
				{			
					widget.color = value;
				}
			}
		}
	}

	public float alpha
	{
		get
		{
			return mColor.a; 
		}
		set 
		{ 
			// Writing alpha also updates mColor, so the color getter reports the new alpha.
			mColor.a = value;
		
			foreach ( UIWidget widget in mWidgetList )
			{			
				widget.alpha = value;
			}
			
			foreach ( UIPanel panel in mPanelList )
			{
				panel.alpha = value;			
			}
		}
	}

	void Awake()
	{
		scanWidgets(gameObject);
	}

	public void scanWidgets( GameObject target )
	{
		mPanelList = new List<UIPanel>();

		if ( GetComponent<UIPanel>() != null )
		{
			mPanelList.Add(GetComponent<UIPanel>());
		}

		UIPanel[] panels = GetComponentsInChildren<UIPanel>();
		if ( panels != null )
		{
			mPanelList.AddRange(panels);
		}

		mWidgetList = new List<UIWidget>();

		if ( GetComponent<UIWidget>() != null )
		{
			mWidgetList.Add(GetComponent<UIWidget>());
		}

		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		if ( widgets != null )
		{
			mWidgetList.AddRange(widgets);
		}

		// Widgets that belong to one of the collected panels are dropped, so they fade through
		// their panel's alpha rather than one by one.
		foreach ( UIPanel panel in mPanelList )
		{
			mWidgetList.RemoveAll(x => x.panel.Equals(panel));
		}
	}
}
