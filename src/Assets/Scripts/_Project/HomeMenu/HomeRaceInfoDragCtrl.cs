/*
 * Relays drag, press and click input from one control to a set of race info items by SendMessage,
 * so they react together. Start caches each item's Background sprite, and the item whose sprite
 * depth equals RACE_BUTTON_FRONT is treated as the front one, rechecked every frame in Update. A
 * drag sets mIsDrag until the press is released, and while it is set clicks do not reach the front
 * item.
 */
using UnityEngine;

public class HomeRaceInfoDragCtrl : MonoBehaviour
{
    public GameObject[] mDragTargetList;

    private UISprite[] mDragTargetUISpriteList;

    [HideInInspector]
    public int mCurrentButtonIdx;

    [HideInInspector]
    public int mButtonIdxMax;

    private bool mIsDrag;

    void Start ()
    {        
        mCurrentButtonIdx = 0;
        mIsDrag = false;

        if( mDragTargetUISpriteList == null )
        {
            mDragTargetUISpriteList = new UISprite[mDragTargetList.Length];
            
            mButtonIdxMax = mDragTargetList.Length;
        }

        for(int i = 0; i < mDragTargetUISpriteList.Length; ++i)
        {
            // Each target needs a child named Background with a UISprite, and the cached sprites
            // keep the order of mDragTargetList.
            mDragTargetUISpriteList[i] = mDragTargetList[i].transform.FindChild("Background").GetComponent<UISprite>();
            
            if(mDragTargetUISpriteList[i].depth == HomeRaceInfoDragItem.RACE_BUTTON_FRONT)
            {
                mCurrentButtonIdx = i;
            }
        }
    }
	
	void Update ()
    {
        for (int i = 0; i < mDragTargetUISpriteList.Length; ++i)
        {
            if(mDragTargetUISpriteList[i].depth == HomeRaceInfoDragItem.RACE_BUTTON_FRONT)
            {
                mCurrentButtonIdx = i;
            }
        }
	}

    public void setPageForcus( int next_current_idx, bool is_left )
    {
         // Sends the direction to every item, front or not.
         for(int i = 0; i < mDragTargetList.Length; ++i)
         {
             mDragTargetList[i].SendMessage("onButtonMove", is_left);
         }
    }

    void OnDrag(Vector2 delta)
    {
        for (int i = 0; i < mDragTargetList.Length; ++i)
        {
            // Halves the horizontal delta and truncates toward zero, so 7 becomes 3 and -7 becomes
            // -3.
            mDragTargetList[i].SendMessage("onProcDrag", (int)(delta.x / 2f));
        }
        mIsDrag = true;
    }

    void OnPress(bool is_press)
    {
        for (int i = 0; i < mDragTargetList.Length; ++i)
        {
            GameObject obj = mDragTargetList[i];
            if(!is_press)
            {
                // Call All Gameobjects when is_press is false (to reset their states)
                obj.SendMessage("OnPress", is_press);
                
                // Once the press state is reset, each item also receives onProcAutoDrag.
                obj.SendMessage("onProcAutoDrag");

                mIsDrag = false;
            }
            else
            {
                // Call only visible GameObject when is_press is true
                if(mDragTargetUISpriteList[i].depth == HomeRaceInfoDragItem.RACE_BUTTON_FRONT)
                {
                    obj.SendMessage("OnPress", is_press);
                }
            }
            
        }
    }

    void OnClick()
    {        
        for (int i = 0; i < mDragTargetList.Length; ++i)
        {
            // A click goes only to the front item, only while its mAutoMoveValue is strictly
            // between -3 and 3 and no drag is marked.
            if(mDragTargetUISpriteList[i].depth == HomeRaceInfoDragItem.RACE_BUTTON_FRONT &&
                Mathf.Abs(mDragTargetList[i].GetComponent<HomeRaceInfoDragItem>().mAutoMoveValue) < 3 && !mIsDrag)
            {
                mDragTargetList[i].SendMessage("OnClick");                
            }
        }
    }
}
