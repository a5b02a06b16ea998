/*
 * Abstract in and out animation with play-state and direction flags.
 */
using UnityEngine;

public abstract class BaseUiTween : MonoBehaviour
{
	public bool isPlay{get; protected set;}
	public bool isIn{get; protected set;}

	public abstract void playIn();
	public abstract void playOut();
}
