/*
 * Shows a completion dialog whose label_body reports a friend point change from an old value to a
 * new one, with NGUI color tags on each part.
 */
using UnityEngine;

//--------------------------------------------------------------------------------
/// <summary>
/// 挨拶完了ダイアログ
/// </summary>
//--------------------------------------------------------------------------------
public class FriendCommentCompleteDialog : DialogWindow {
    // 定数定義
    public const string PREFAB_PATH = "Prefabs/Home/Dialog/FriendCommentCompleteDialog";


    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// For example, init(10, 15) sets label_body to the caption followed by 10→15, with the new
    /// value in its own color.
    /// </summary>
    public void init(int old_pt, int new_pt) {
        widgetCtrl.setLabel("label_body", string.Format("[ffa000]仲間pt [ffffff]{0}→[00ff00]{1}", old_pt, new_pt));
    }
} // end class
