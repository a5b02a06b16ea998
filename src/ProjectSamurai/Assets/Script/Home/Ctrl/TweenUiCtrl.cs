/*
 * Plays a list of BaseUiTween components forward or backward together, and reports isPlay until
 * none of them is still running.
 */
using UnityEngine;
using System.Collections.Generic;


public class TweenUiCtrl : MonoBehaviour
{
	private enum STEP : int
	{
		IDLE,
		PLAYING
	}
	private STEP mStep;

	public List<BaseUiTween> tweenList = new List<BaseUiTween>();

	public int playCount
	{
		get
		{
			return tweenList.FindAll(x => x.isPlay).Count;
		}
	}

	public bool isPlay
	{
		get
		{
			// isPlay follows mStep, so it stays true until the first Update after every tween has
			// stopped, even if they finish at once.
			return mStep == STEP.PLAYING;
		}
	}

	void Update ()
	{
		switch ( mStep )
		{
		case STEP.PLAYING:

			// 全てのトゥイーンが再生終了したら終了に移る
			if ( playCount == 0 )
			{
				mStep = STEP.IDLE;
			}

			break;
		}
	}
    
    public void addTween( GameObject _tween_obj )
    {
        // The object's BaseUiTween is appended as found, even when it is null.
        BaseUiTween component = _tween_obj.GetComponent<BaseUiTween>();
        tweenList.Add( component );       
    }

	public void playIn()
	{
		playTween(true);
	}

	public void playOut()
	{
		playTween(false);
	}

	private void playTween(bool _forword)
	{
		foreach (BaseUiTween tween in tweenList)
		{
			if ( _forword )
			{
				tween.playIn();
			}
			else
			{
				tween.playOut();
			}
		}

		mStep = STEP.PLAYING;
	}
}
