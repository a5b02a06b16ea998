/*
 * Base for windows animated by every BaseUiTween beneath them. Awake gathers those tweens, makes
 * sure a WidgetCollectionCtrl exists and scans it, and turns the collider off. playIn starts the
 * tweens and turns the collider on; playOut starts the reverse tweens and uses a coroutine that
 * waits for all of them to stop before turning the collider off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseWindow : MonoBehaviour
{
	private List<BaseUiTween> mUiTweenList;
	public WidgetCollectionCtrl widgetCtrl { get; private set; }

	public bool isPlay
	{
		get
		{
			// True while any collected tween still reports isPlay.
			return mUiTweenList.FindIndex(x => x.isPlay) >= 0;
		}
	}

    public bool isIn
    {
        get; private set;
    }

	protected virtual void Awake()
	{
		// UITweenを保持！

		mUiTweenList = new List<BaseUiTween>((transform).GetComponentsInChildren<BaseUiTween>());
		
		widgetCtrl = gameObject.GetComponent<WidgetCollectionCtrl>();

		if ( widgetCtrl == null )
		{
			widgetCtrl = gameObject.AddComponent<WidgetCollectionCtrl>();
		}
		
		widgetCtrl.scanWidgets(gameObject);		

		// 初期化させておく
		if ( gameObject.collider )
		{
			gameObject.collider.enabled = false;
		}

        isIn = false;
	}

	public virtual void playIn()
	{
        
		foreach( BaseUiTween tween in mUiTweenList )
		{
			tween.playIn();
		}

		if ( gameObject.collider )
		{
			gameObject.collider.enabled = true;
		}		

        // isIn becomes true at once, whereas playOut only clears it after the out tweens have
        // finished.
        isIn = true;
	}

	public virtual void playOut()
	{
		foreach( BaseUiTween tween in mUiTweenList )
		{
			tween.playOut();
		}

        StartCoroutine(playOutAfter());
	}

	protected virtual IEnumerator playOutAfter()
	{
		// 演出終了を待つ
		while ( isPlay )
		{
			yield return null;
		}

		// 演出終了したらコリジョン無効
		
		if ( gameObject.collider )
		{
			gameObject.collider.enabled = false;
		}

        isIn = false;
	}
}
