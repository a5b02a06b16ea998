/*
 * Draws a stepped gauge made of clones of a hidden BaseScale template. reposition destroys the old
 * clones and lays out steps new ones around the anchor, and activeUpdate lights the first
 * floor(steps × value) of them; setting value does both. ExecuteInEditMode lets the repositionNow
 * flag trigger a rebuild in the editor.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode()]
public class ScaleGaugeCtrl : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal = 0,
		Vertical = 1
	}

	public enum Anchor
	{
		Top = 0,
		Center = 1,
		Bottom = 2
	}

	public const string PREFAB_PATH = "Prefabs/Home/Ctrl/PagerPanelItem";

	public Arrangement arrangement;

	public GameObject baseScaleObject;

	public Anchor anchor = Anchor.Center;

	public int steps = 10;

	public int interval = 15;

	public bool repositionNow;

	private List<GameObject> mScaleObjectList;

	private float mValue = 1f;

	public float value
	{
		get
		{
			// The getter snaps to the nearest of steps - 1 intervals: with 10 steps, 0.47 reads
			// back as 4/9, about 0.444.
			return Mathf.Round(mValue * (steps - 1)) / (steps - 1);
		}
		set 
		{			
			float val = Mathf.Clamp01(value);

			// Values under 0.001 count as exactly zero.
			if ( val < 0.001f )
			{
				val = 0f;
			}

			mValue = val;

			reposition();

			activeUpdate();
		}
	}

	void Awake()
	{
		if ( baseScaleObject == null )
		{
			baseScaleObject = Util.findChildRecursion(transform, "BaseScale");
		}

		if ( baseScaleObject != null && baseScaleObject.activeSelf )
		{
			NGUITools.SetActive(baseScaleObject, false);
		}
	}

	void Start()
	{
		if ( repositionNow )
		{
			reposition();
		}
	}

	void Update()
	{
		if ( repositionNow )
		{
			reposition();
		}
	}

	public void activeUpdate()
	{
		// This local interval is the number of lit clones, not the spacing field: 10 steps at 0.47
		// lights clones 0 to 3. mScaleObjectList must already exist, which reposition ensures.
		int interval = Mathf.FloorToInt(steps * mValue);
		for ( int i = 0; i < mScaleObjectList.Count; i++ )
		{
			GameObject foreground = Util.findChildRecursion(mScaleObjectList[i].transform, "Foreground");
			NGUITools.SetActive(foreground, i < interval);

			GameObject background = Util.findChildRecursion(mScaleObjectList[i].transform, "Background");
			NGUITools.SetActive(background, i < interval);
		}
	}

	public void reposition()
	{
		if ( mScaleObjectList == null )
		{
			mScaleObjectList = new List<GameObject>();
		}

		// Clearing the flag means each request causes only one rebuild in Start or Update.
		repositionNow = false;		
		
		NGUITools.SetActive(baseScaleObject, false);
	
		// Children are walked from the end so that indices stay valid while they are removed; the
		// template itself is kept.
		for ( int i = transform.childCount - 1; i >= 0; i-- )
		{
			GameObject child = (transform.GetChild(i)).gameObject;

			if ( child == baseScaleObject )
			{
				continue;
			}

			NGUITools.Destroy(child);
		}

		mScaleObjectList.Clear();

        for ( int i = 0; i < steps; i++ )
		{
			GameObject target = NGUITools.AddChild(gameObject, baseScaleObject);

			target.name = baseScaleObject.name + "_" + i;

			NGUITools.SetActive(target, true);

			float anchertPos = 0f;

			switch ( anchor )
			{
			case Anchor.Center:
				anchertPos = (-(float)((steps - 1) * interval)) / 2f;
				break;				
				
			case Anchor.Bottom:
				anchertPos = -(float)((steps - 1) * interval);
				break;							
			}
			
	
			target.transform.localPosition = new Vector3(
				arrangement == Arrangement.Horizontal ? anchertPos + (interval * i) : 0f,
				arrangement == Arrangement.Vertical ? anchertPos + (interval * i) : 0f, 
				0f);

			mScaleObjectList.Add(target);
		}
	}
}
