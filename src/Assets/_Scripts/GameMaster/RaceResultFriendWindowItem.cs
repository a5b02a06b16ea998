using UnityEngine;

/// <summary>
/// レース結果フレンド状態ウィンドウ.
/// </summary>
public class RaceResultFriendWindowItem : ListViewBaseItem {

	/// <summary>
	/// ボディの表示テキストを更新する.
	/// </summary>
	/// <param name="text">Text.</param>
	private void setBody( string text ) {
		setLabel( "body", text );
	}

	/// <summary>
	/// 仲間ポイントを表示する
	/// </summary>
	/// <param name="now_pt">Now x.</param>
	/// <param name="new_pt">New x.</param>
	public void setFriendPoint( int now_pt, int new_pt) {
		// For example, 120 and 150 give "[00FF00]仲間ｐｔ 120 → 150[-]", where [-] ends the colour
		// tag.
		string body = string.Format("[00FF00]仲間ｐｔ {0} → {1}[-]", now_pt, new_pt);
		setBody( body );
	}
}
