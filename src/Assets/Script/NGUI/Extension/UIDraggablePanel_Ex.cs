/*
 * Turns a drag panel into a pager whose pages are the cells of the first UIGrid_Ex under it. The
 * panel's first local position is treated as page 0, and setPageForcus moves the panel so the
 * chosen cell sits where cell 0 was, either at once or through scrollTo. Pressing stops any
 * scroll, dragging moves the panel with the finger, and releasing moves one page in the drag
 * direction. mScrollId is incremented on each new scroll or press so older coroutines stop.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UIDraggablePanel にページ送りを加えたもの。子の UIGrid_Ex のセル1つを1ページとする。
/// </summary>
[AddComponentMenu("NGUI_EX/Interaction/Draggable Panel Ex")]
public class UIDraggablePanel_Ex : UIDraggablePanel
{
	// スクロールの速さ (1秒あたりに残りの距離を詰める割合)
	public float scrollStrength = 13f;

	private int mPageIndex;
	private int mScrollId;
	private bool mIsInitPosition;
	private Vector3 mStartPosition;
	private Vector3 mPressPosition;

	// 現在のページ
	public int pageIndex
	{
		get { return mPageIndex; }
	}

	// ページ数
	public int pageMaxCount
	{
		get
		{
			UIGrid_Ex grid = GetComponentInChildren<UIGrid_Ex>();
			return (grid != null) ? grid.cellMax : 0;
		}
	}

	/// <summary>
	/// 指定ページのセルが先頭のセルの位置に来る様にパネルを動かす
	/// </summary>
	/// <param name="page_idx">ページ番号</param>
	/// <param name="is_scroll">スクロールして動かすか (false ならすぐに)</param>
	public void setPageForcus(int page_idx, bool is_scroll = false)
	{
		initPosition();

		int page_max = pageMaxCount;
		// The page is clamped to 0..count-1; e.g. page 5 with 3 cells becomes 2. With no cells it
		// becomes 0 and nothing moves.
		mPageIndex = Mathf.Clamp(page_idx, 0, Mathf.Max(page_max - 1, 0));
		if (page_max == 0) return;

		UIGrid_Ex grid = GetComponentInChildren<UIGrid_Ex>();
		Vector3 offset = grid.getCellObject(mPageIndex).transform.localPosition - grid.getCellObject(0).transform.localPosition;
		// Moving opposite the cell's offset from cell 0 brings that cell to cell 0's starting
		// place.
		Vector3 target = mStartPosition - offset;
		target.z = transform.localPosition.z;

		++mScrollId;
		if (is_scroll)
		{
			StartCoroutine(scrollTo(target, mScrollId));
		}
		else
		{
			MoveRelative(target - transform.localPosition);
		}
	}

	// 指で押した時 (パネルのコライダー): スクロールを止める。
	// 離した時: ドラッグした向きに1ページ送る (動いていなければ今のページに戻す)
	void OnPress(bool is_press)
	{
		initPosition();
		if (is_press)
		{
			mPressPosition = transform.localPosition;
			++mScrollId;
			return;
		}

		int page_idx = mPageIndex;
		UIGrid_Ex grid = GetComponentInChildren<UIGrid_Ex>();
		if (grid != null && grid.cellMax > 1)
		{
			// 次のページのセルのある向き
			Vector3 next = grid.getCellObject(1).transform.localPosition - grid.getCellObject(0).transform.localPosition;
			Vector3 moved_pos = transform.localPosition - mPressPosition;
			// The dot product with the direction toward cell 1 gives the drag's sign: against it
			// means next page, with it means previous page, and zero stays on the current page.
			float moved = moved_pos.x * next.x + moved_pos.y * next.y + moved_pos.z * next.z;
			if (moved < 0f) ++page_idx;
			else if (moved > 0f) --page_idx;
		}
		setPageForcus(page_idx, true);
	}

	// ドラッグ中: 指に付いてパネルを動かす
	void OnDrag(Vector2 delta)
	{
		initPosition();
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}

	private void initPosition()
	{
		if (!mIsInitPosition)
		{
			mStartPosition = transform.localPosition;
			mIsInitPosition = true;
		}
	}

	private IEnumerator scrollTo(Vector3 target, int scroll_id)
	{
		while (scroll_id == mScrollId && Vector3.Distance(transform.localPosition, target) > 0.5f)
		{
			// Each frame closes scrollStrength * deltaTime of the remaining gap; e.g. 13 at 60 fps
			// closes about 22 percent.
			MoveRelative(Vector3.Lerp(transform.localPosition, target, scrollStrength * Time.deltaTime) - transform.localPosition);
			yield return null;
		}
		// The last half unit is snapped only if no newer scroll or press took over.
		if (scroll_id == mScrollId)
		{
			MoveRelative(target - transform.localPosition);
		}
	}
}
