/*
 * Builds a row or column of radio-style page indicators from a prefab. Awake removes any children
 * already placed and loads the item prefab. init rebuilds one checkbox per page, lays them out
 * around the anchor and marks the current page; setPager and getPager then address them by index.
 */
using UnityEngine;
using System.Collections.Generic;


public class PagerPanelCtrl : MonoBehaviour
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

	private List<UICheckbox> mCheckboxList;

	private GameObject mItemPrefab;

	public Arrangement arrangement;

	public Anchor anchor = Anchor.Center;

	public int interval = 30;

	public bool isEnableTouch = true;

    void Awake()
    {
        mCheckboxList = new List<UICheckbox>();

        while ( gameObject.transform.childCount > 0 )
        {
            NGUITools.Destroy(gameObject.transform.GetChild(0).gameObject);
        }

		mItemPrefab = Resources.Load(PREFAB_PATH, typeof(GameObject)) as GameObject;
    }

	public void init(int max_page_count, int now_page_idx)
	{
		// Every existing indicator is destroyed first, so diffCount below equals max_page_count.
		while ( mCheckboxList.Count > 0 )
		{
			NGUITools.Destroy(mCheckboxList[0].gameObject);

			mCheckboxList.Remove(mCheckboxList[0]);
		}
	
		int diffCount = max_page_count - mCheckboxList.Count;
		if ( diffCount > 0 )
		{
			for ( int i = 0; i < diffCount; i++ )
			{
				GameObject newItemObj = NGUITools.AddChild(gameObject, mItemPrefab);

				mCheckboxList.Add(newItemObj.GetComponent<UICheckbox>());
			}
		}
		else
		{
			for ( int i = 0; i < Mathf.Abs(diffCount); i++ )
			{
				UICheckbox checkbox = mCheckboxList[i];

				NGUITools.Destroy(checkbox.gameObject);
			}

			mCheckboxList.RemoveRange(0, Mathf.Abs(diffCount));
		}

		// Zero pages leaves the pager empty.
		if ( max_page_count <= 0 )
		{
			return;
		}

		for ( int i = 0; i < max_page_count; i++ )
		{
			GameObject target = mCheckboxList[i].gameObject;

			target.name = string.Format("{0}_{1:D2}", mItemPrefab.name, i);

			NGUITools.SetActive(target, true);

			float anchertPos = 0f;

			switch ( anchor )
			{
			case Anchor.Center:
				// Center example: 5 pages at interval 30 start at -60, giving -60, -30, 0, 30, 60;
				// Bottom gives -120 to 0, and Top gives 0 to 120.
				anchertPos = (-(float)((max_page_count - 1) * interval)) / 2f;
				break;				

			case Anchor.Bottom:
				anchertPos = -(float)((max_page_count - 1) * interval);
				break;							
			}


			target.transform.localPosition = new Vector3(
				arrangement == Arrangement.Horizontal ? anchertPos + (interval * i) : 0f,
				arrangement == Arrangement.Vertical ? anchertPos + (interval * i) : 0f, 
				0f);

		
			UICheckbox checkbox = target.GetComponent<UICheckbox>();

			// Sharing this transform as radioButtonRoot puts all the indicators in one NGUI radio
			// group, so checking one unchecks the rest.
			checkbox.radioButtonRoot = transform;
			
			checkbox.isChecked = false;
			
			// isChecked is cleared and startsChecked is set, so only now_page_idx appears
			// selected; an out-of-range index selects none.
			checkbox.startsChecked = (i == now_page_idx);

			checkbox.collider.enabled = isEnableTouch;
		}
	}

	public void setPager(int page_idx)
	{
		if ( page_idx < 0 || page_idx >= mCheckboxList.Count )
		{
			return;
		}

		mCheckboxList[page_idx].isChecked = true;
	}

	public GameObject getPager(int page_idx)
	{
		if ( page_idx < 0 || page_idx >= mCheckboxList.Count )
		{
			return null;
		}
		return mCheckboxList[page_idx].gameObject;
	}
}
