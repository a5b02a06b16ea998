/*
 * Holds the prefab path that TeamEditPhase registers for its recommend dialog, and maps each
 * FAVORITE_TYPE to the Japanese label shown for that type.
 */
using UnityEngine;
using Cymemex.Server;


public class TeamRecommendDialog : BaseWindow
{
    //--------------------------------------------------------------//
    #region define

    //単体セッティングtypeの定義文
    public enum FAVORITE_TYPE : int
    {
        ALL_TYPE,
        SPRINTER,
        CLIMBER,
        ALLROUNDER
    }
    #endregion
    //**********************************************************//
    #region Const Field

    //--------------------------------------------------
    //定数定義

    public const string PREFAB_PATH = "Prefabs/Home/Dialog/TeamRecommendDialog";

    #endregion
    //**********************************************************//
    #region Static Field

    #endregion
    //**********************************************************//
    #region Field Method

    #endregion
    //**********************************************************//
    #region Public Method


    //---------------------------------------------------
    /// <summary>
    /// タイプの表示文字列を取得する．@
    /// </summary>
    //---------------------------------------------------
    public static string getFavoriteText(TeamRecommendDialog.FAVORITE_TYPE favorite_type)
    {
        // Stays empty for any value outside the four named members.
        string result = string.Empty;

        // Each of the four enum members has its own fixed label.
        switch (favorite_type)
        {
            case TeamRecommendDialog.FAVORITE_TYPE.ALL_TYPE:
                result = "全タイプ";
                break;

            case TeamRecommendDialog.FAVORITE_TYPE.SPRINTER:
                result = "スプリンター";
                break;
            case TeamRecommendDialog.FAVORITE_TYPE.CLIMBER:
                result = "クライマー";
                break;
            case TeamRecommendDialog.FAVORITE_TYPE.ALLROUNDER:
                result = "オールラウンダー";
                break;
        }
        return result;
    }
    #endregion
    //**********************************************************************//
    #region private method

    #endregion
}
