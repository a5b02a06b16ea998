/*
 * Moves a card inward along a spiral in local x and y. setParam places the card at once at the
 * given angle and distance. After startRotation sets the flag and plays the clip named after the
 * object, each Update turns the card by mAddAngle degrees and cuts its distance by mSubValue
 * percent. finishMyAnimation hides the object.
 */
using UnityEngine;

public class RotationCard : MonoBehaviour 
{
	public bool mIsStartRotation;
	private float mAngle;
	private float mDistance;

	private float mSubValue = 20;
	private float mAddAngle = 10;

	void Update()
	{
		if(mIsStartRotation)
		{ 
			setPosition(false);
		}
	}

	public void setParam(float angle, float add_angle, float sub_value, float distance)
	{
		mAngle = angle;
		mAddAngle = add_angle;
		mSubValue = sub_value;
		mDistance = distance;
		setPosition(true);
	}

	private void setPosition(bool is_init)
	{
		Vector3 pos = transform.localPosition;

		if(!is_init)
		{
			// Adding 360 keeps the angle non-negative for steps down to -360.
			mAngle = (mAngle + mAddAngle + 360) % 360;
		}
		// Converts degrees to radians.
		float angle = 0.0174532924f * mAngle;

		pos.y = Mathf.Sin(angle) * mDistance;
		pos.x = Mathf.Cos(angle) * mDistance;

		if(!is_init)
		{
			// The distance shrinks after the position is computed, so it falls geometrically: 340,
			// 306, 275.4 at 10 percent, and never reaches zero.
			mDistance -= mDistance * mSubValue / 100;
		}

		transform.localPosition = pos;
	}

	/// <summary>
	/// 材料カードを回転させながらプレハブの右下星付カードに向かって移動開始
	/// </summary>
	public void startRotation()
	{
		mIsStartRotation = true;
		string name = animation.name;
		animation.Play(name);
	}

	/// <summary>
	/// アニメーション終了
	/// </summary>
	public void finishMyAnimation()
	{
		NGUITools.SetActiveSelf(gameObject, false);
	}
}
