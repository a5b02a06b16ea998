using UnityEngine;


public class DeckSelectPanelCtrl : WidgetCollectionCtrl
{
    //**********************************************************//
    #region MonoBehaviour

    #endregion
    //**********************************************************//
    #region Public Method

    //---------------------------------------------------
    /// <summary>
    /// コンストラクタ . @
    /// </summary>
    //---------------------------------------------------
	public DeckSelectPanelCtrl()
    {
	}

    //---------------------------------------------------
    /// <summary>
    /// ヒエラルキー上でAwakeを通過されたタイミングで呼ばれる．@
    /// </summary>
    //---------------------------------------------------
    override protected void Awake()
    {
        // Nothing beyond the base setup.
        base.Awake();
    }

    //---------------------------------------------------
    /// <summary>
    /// initialize this instance.
    /// </summary>
    /// <param name="deck_idx">Deck index.</param>
    //---------------------------------------------------
    public void init(int deck_idx)
    {
        // Both arrows start disabled. TeamEditPhase.Update handles them afterwards.
        this.setLabelSelectBt(deck_idx);

        this.setEnableLeftArrow(false);
        this.setEnableRightArrow(false);
    }

    //---------------------------------------------------
    /// <summary>
    /// Sets the label select bt.
    /// </summary>
    /// <param name="deck_idx">Deck index.</param>
    //---------------------------------------------------
    public void setLabelSelectBt(int deck_idx)
    {
        // The deck index becomes a letter starting at 'A': 0 gives "A", 2 gives "C". Index 26 and
        // above go past 'Z'.
        this.setLabel("label_deck_select", string.Format("{0}デッキ決定", (char)(65 + deck_idx)));
    }

    //---------------------------------------------------
    /// <summary>
    /// Sets the label go race bt.
    /// </summary>
    /// <param name="deck_idx">Deck index.</param>
    //---------------------------------------------------
    public void setLabelGoRaceBt(int deck_idx)
    {
        // Shares the label with setLabelSelectBt, so whichever runs last sets the text.
        this.setLabel("label_deck_select", string.Format("{0}デッキで出場", (char)(65 + deck_idx)));
    }

    //---------------------------------------------------
    /// <summary>
    /// Sets the left arrow.
    /// </summary>
    /// <param name="is_enable">Is enable.</param>
    //---------------------------------------------------
    public void setEnableLeftArrow(bool is_enable)
    {
        // Finds the arrow by name on every call. The child must exist and carry a UIButton.
        Util.findChildRecursion(transform, "bt_arrow_left").GetComponent<UIButton>().isEnabled = is_enable;
    }

    //---------------------------------------------------
    /// <summary>
    /// Sets the right arrow.
    /// </summary>
    /// <param name="is_enable">If set to <c>true</c> is enable.</param>
    //---------------------------------------------------	
    public void setEnableRightArrow(bool is_enable)
    {
        Util.findChildRecursion(transform, "bt_arrow_right").GetComponent<UIButton>().isEnabled = is_enable;
    }
    #endregion
    //**********************************************************//
    #region Private Method

    #endregion
}
