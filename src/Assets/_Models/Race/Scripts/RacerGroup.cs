/*
 * Places racer objects into fixed lane slots. m_Racer holds one slot object per index, and
 * AddRacer parents a racer under its slot with a reset local transform and appends it to
 * m_RacerList. GetSetPos and GetRacer read back the slot at an index. All three return early for
 * an index at or beyond the slot count.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacerGroup : MonoBehaviour
{
    public GameObject[] m_Racer;
    public List<GameObject> m_RacerList;

    public GameObject m_RacerParent;

    //=======================================================
    // Public function
    //=======================================================

//=============================================================================
// public

    public float Speed { get; set; }

    //-------------------------------------------------------------------------
    // 指定レーンにレーサーオブジェクトを登録
    //
    public void AddRacer( int idx, GameObject racerObj )
    {
        // An index past the last slot adds nothing: the racer is neither parented nor listed.
        if ( idx >= m_Racer.Length )
        {
            return;
        }
        racerObj.transform.parent = m_Racer[idx].transform;
        racerObj.transform.localPosition = Vector3.zero;
        racerObj.transform.localRotation = Quaternion.identity;
        racerObj.transform.localScale = Vector3.one;
        // Every call appends, so adding the same object twice lists it twice.
        m_RacerList.Add( racerObj );
    }

    //-------------------------------------------------------------------------
    // レーサーオブジェクトのセットポジション取得
    //
    public Vector3 GetSetPos( int idx )
    {
        if ( idx >= m_Racer.Length )
        {
            // For an out-of-range index this returns the same value as a slot placed at the
            // origin.
            return Vector3.zero;
        }
        // The slot's position in the group's local space, not the racer's own position.
        return m_Racer[idx].transform.localPosition;
    }

    //-------------------------------------------------------------------------
    // レーサーオブジェクトのResourceを取得
    //
    public GameObject GetRacer( int idx )
    {
        if ( idx >= m_Racer.Length )
        {
            return null;
        }
        return m_Racer[idx];
    }

    //-------------------------------------------------------------------------
    // 指定メッセージをレースで使用するCollider情報クラス「RaceBattle」に送信
    //
    private void OnSendMessage( string methodName )
    {
        // Unlike RacerBase.OnSendMesage, this sends the group's GameObject as the argument.
        GetRacePhase().BattleRacer.SendMessage( methodName, gameObject );
    }

    //-------------------------------------------------------------------------
    // RacePhaseのオブジェクト取得
    //
    private RacePhase GetRacePhase()
    {
        return SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.getPhaseObj( "RacePhase" ).GetComponent<RacePhase>();
    }

    private void OnSetSkillEffect()
    {
    }
}
