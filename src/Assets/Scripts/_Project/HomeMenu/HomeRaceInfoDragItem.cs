/*
 * Places one button on a ring seen edge-on: each item keeps an angle in degrees, and changePos
 * turns that angle into horizontal position, sprite depth, scale and alpha. Drags from the
 * controller turn the angle directly, while onProcAutoDrag and onButtonMove load mAutoMoveValue, a
 * pending rotation that Update pays out over several frames. The depth written here is what the
 * controller compares against RACE_BUTTON_FRONT to pick the current item.
 */
using UnityEngine;

public class HomeRaceInfoDragItem : MonoBehaviour 
{
    public static int RACE_BUTTON_FRONT = 3;
    public static int RACE_BUTTON_MIDDLE_LEFT = 2;
    public static int RACE_BUTTON_MIDDLE_RIGHT = 1;
    /// <summary>
    /// Left at its default of 0, the lowest of the four depths.
    /// </summary>
    public static int RACE_BUTTON_BACK;
    private static int ROTATE_MOVE_DISTANCE = 200;
    private int mAngle;
    public int mAutoMoveValue;
    private UISprite mUISprite;
    private bool mIsDrag;

    void Start()
    {
        mIsDrag = false;

        mAutoMoveValue = 0;

        mUISprite = GetComponentInChildren<UISprite>();

        if(mUISprite.depth == RACE_BUTTON_FRONT)
        {
            mAngle = 0;
        }
        else if(mUISprite.depth == RACE_BUTTON_MIDDLE_LEFT)
        {
            mAngle = 270;
        }
        else if(mUISprite.depth == RACE_BUTTON_MIDDLE_RIGHT)
        {
            mAngle = 90;
        }
        else
        {
            mAngle = 180;
        }

        changePos(0);
    }

    private void Update()
    {
        if(mIsDrag == false)
        {
            if(mAutoMoveValue != 0)
            {
                // Moves a third of the remaining rotation per frame, truncated toward zero; once
                // fewer than 3 degrees remain the division gives 0 and the rest is applied at
                // once, so from 90 the steps are 30, 20, 13, 9, 6, 4, 2, 2, 1, 1, 2.
                int idiv_speed_val = mAutoMoveValue / 3;

                if(idiv_speed_val == 0)
                {
                    idiv_speed_val = mAutoMoveValue;
                }

                mAutoMoveValue -= idiv_speed_val;

                changePos(idiv_speed_val);
            }
        }
    }

    void changePos(int add_val)
    {
        Vector3 obj_pos = this.transform.localPosition;
        Vector3 obj_scale = this.transform.localScale;

        // Adding 360 before the modulo keeps the angle within 0 to 359 for any step down to -360.
        mAngle = (mAngle + add_val + 360) % 360;

        obj_pos.x = Mathf.Sin(Mathf.Deg2Rad * mAngle) * ROTATE_MOVE_DISTANCE;

        this.transform.localPosition = obj_pos;

        if(mAngle >= 315 || mAngle < 45)
        {
            mUISprite.depth = RACE_BUTTON_FRONT;
        }
        else if(mAngle >= 45 && mAngle < 135)
        {
            mUISprite.depth = RACE_BUTTON_MIDDLE_LEFT;
        }
        else if(mAngle >= 135 && mAngle < 225)
        {
            mUISprite.depth = RACE_BUTTON_BACK;
        }
        else if(mAngle >= 225 && mAngle < 315)
        {
            mUISprite.depth = RACE_BUTTON_MIDDLE_RIGHT;
        }

        // At 0 degrees the item is at full scale and opaque; at 90 or 270 it is three-quarter
        // scale, half transparent and 200 units to the side; at 180 it is half scale and fully
        // transparent.
        obj_scale.x = 0.75f + Mathf.Cos(Mathf.Deg2Rad * mAngle) * 0.25f;
        obj_scale.y = 0.75f + Mathf.Cos(Mathf.Deg2Rad * mAngle) * 0.25f;

        this.transform.localScale = obj_scale;
        
        mUISprite.alpha = 0.5f + Mathf.Cos(Mathf.Deg2Rad * mAngle) * 0.5f;
    }

    void onProcDrag( int x )
    {
        mIsDrag = true;
        changePos(x);
    }

    void onProcAutoDrag()
    {
        // Sets the distance to the nearest multiple of 90 so the item lands on a ring slot; an
        // angle of 100 gives -10, and 330 gives 30, ending at 0.
        if(mAngle < 45)
        {
            mAutoMoveValue = -mAngle;
        }
        else if(mAngle >= 45 && mAngle < 135)
        {
            mAutoMoveValue = 90 - mAngle;
        }
        else if(mAngle >= 135 && mAngle < 225)
        {
            mAutoMoveValue = 180 - mAngle;
        }
        else if(mAngle >= 225 && mAngle < 315)
        {
            mAutoMoveValue = 270 - mAngle;
        }
        else if(mAngle >= 315)
        {
            mAutoMoveValue = 360 - mAngle;
        }

        mIsDrag = false;
    }

    void onButtonMove( bool is_left )
    {
        // A new quarter turn starts only when the item is idle, so arrow presses during an
        // animation are ignored.
        if( mAutoMoveValue == 0 )
        {
            mAutoMoveValue = is_left ? -90 : 90; 
        }
    }
}
