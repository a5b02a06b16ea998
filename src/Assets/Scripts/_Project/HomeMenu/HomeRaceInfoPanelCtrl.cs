/*
 * Shows the text for the race at the front of the rotating button ring and keeps a pager in step
 * with it. Awake finds the drag controller and pager among the children and binds the arrow and
 * race buttons to event names; init must then supply the race list before any page can be shown.
 * Update polls the controller's front index and, when it changes, refreshes the two labels and the
 * pager. The arrow handlers start a quarter turn of every ring item, and the new front index
 * reaches this panel through that same polling.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeRaceInfoPanelCtrl : WidgetCollectionCtrl
{
    public const string EVENT_BT_ARROW_LEFT = "HomeRaceInfoPanelCtrl_EventBtArrowLeft";
    public const string EVENT_BT_ARROW_RIGHT = "HomeRaceInfoPanelCtrl_EventBtArrowRight";
    public const string EVENT_BT_RACE = "HomeRaceInfoPanelCtrl_EventBtRace";
    
    private List<RecentRaceInfo> mRecentRaceInfoList = null;
    
    private HomeRaceInfoDragCtrl mDraggablePanel;
    
    private PagerPanelCtrl mPagerPanelCtrl;
    
    private int mPageIdx = -1;
    
    protected override void Awake()
    {
        base.Awake();
        
        mRecentRaceInfoList = null;
        
        mPagerPanelCtrl = transform.GetComponentInChildren<PagerPanelCtrl>();
        
        mDraggablePanel = transform.GetComponentInChildren<HomeRaceInfoDragCtrl>();

        mPageIdx = mDraggablePanel.mCurrentButtonIdx;

        // Binds the two arrow buttons and four race buttons, found by name below this transform,
        // to event names, with the race buttons carrying indices 0 to 3.
        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_arrow_left" ), 0, EVENT_BT_ARROW_LEFT );

        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_arrow_right" ), 0, EVENT_BT_ARROW_RIGHT );

        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_race_00" ), 0, EVENT_BT_RACE );
        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_race_01" ), 1, EVENT_BT_RACE );
        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_race_02" ), 2, EVENT_BT_RACE );
        Util.setCtrlObjectParam(Util.findChildRecursion( transform, "bt_race_03" ), 3, EVENT_BT_RACE );
    }
    
    void Update()
    {
        if( mPageIdx != mDraggablePanel.mCurrentButtonIdx )
        {
            mPageIdx = mDraggablePanel.mCurrentButtonIdx;
            setRaceInfo( mPageIdx );
            mPagerPanelCtrl.setPager( mPageIdx );
        }
    }

    // 정보 표시.
    void setRaceInfo(int info_idx)
    {
        // Indexes the list directly, so info_idx must be below the count given to init.
        setLabel( "label_race_info", mRecentRaceInfoList[info_idx].race_info );
        setLabel( "label_race_point", mRecentRaceInfoList[info_idx].race_point );
    }

    // 리스트에 보여줄 정보들을 셋팅.
    public void init(RecentRaceInfo[] recent_race_info, int start_info_idx)
    {
        mRecentRaceInfoList = new List<RecentRaceInfo>(recent_race_info);
        
        // Shows the entry at the index taken from the controller in Awake or the last Update.
        setRaceInfo( mPageIdx );
        mPagerPanelCtrl.init(recent_race_info.Length, mPageIdx);
    }

    public void changePageLeft()
    {
        int next_info_idx = mDraggablePanel.mCurrentButtonIdx + 1;

        // Wraps past the last target: with four targets, index 3 is followed by 0.
        if ( next_info_idx >= (mDraggablePanel.mButtonIdxMax) )
        {
            next_info_idx = 0;
        }
        
        mDraggablePanel.setPageForcus( next_info_idx, false );
    }
    
    public void changePageRight()
    {

        int next_info_idx = mDraggablePanel.mCurrentButtonIdx - 1; 
        
        // Wraps below zero: with four targets, index 0 is followed by 3.
        if ( next_info_idx < 0 )
        {
            next_info_idx = mDraggablePanel.mButtonIdxMax - 1;
        }
        
        mDraggablePanel.setPageForcus( next_info_idx, true );
    }
}
