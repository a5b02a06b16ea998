/*
 * Lists the player's cards in a chosen sort order and opens the detail screen for a tapped card.
 * The sort type is loaded from local data when the phase starts, changed through a sort dialog,
 * and saved back when it exits. receiver dispatches on the tapped object's name: the fixed back
 * and sort buttons by exact name, dialog buttons by a "dlg_bt_" prefix and then by strVal, and
 * card panels by a "Card_" prefix. Unlike the detail phase, it sets the isFinishInit and
 * isFinishEntryAnime flags itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardListPhase : BasePhase
{
    public const string PHASE_NAME = "CardListPhase";
    /// <summary>
    /// Local data key under which the last chosen sort type is kept between visits.
    /// </summary>
    private const string LOCAL_DATA_KEY_SORT_TYPE = "CardListPhase_sort_type";


    private List<BaseUiTween> mUiSlideList;
    private CardListPanelCtrl mCardListCtrl;

    private SortDialog.SORT_TYPE mSortType = SortDialog.SORT_TYPE.NONE;
    /// <summary>
    /// -1 until the sort dialog is first registered; later presses reuse the same id.
    /// </summary>
    private int mSortDialogId = -1;


    public override IEnumerator initPhase()
    {
        mUiSlideList = new List<BaseUiTween>();
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(this.gameObject.transform.GetComponentsInChildren<BaseUiTween>());

        mCardListCtrl = this.gameObject.transform.GetComponentInChildren<CardListPanelCtrl>();

        // Sets the finished flag directly instead of calling a base initPhase.
        isFinishInit = true;

        yield break;
    }

    public override IEnumerator startPhase()
    {
        // Falls back to sort type 1 when nothing has been saved yet.
        mSortType = (SortDialog.SORT_TYPE)SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.getData<int>(LOCAL_DATA_KEY_SORT_TYPE, 1);


        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT, CommonUiHeaderCtrl.CAPTION_TYPE.CARD_LIST);
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(mSortType);
        
        List<CardBag> card_list =  SingletonMonoBehaviour<DataFrameCtrl>.Instance.getCardList(mSortType);
        mCardListCtrl.init(card_list, mSortType, false);


        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

        mUiSlideList.ForEach(x => x.playIn());
        // Waits until both the slide tweens and the footer animation have stopped before marking
        // the entry animation as finished.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
            yield return null;
        }
        isFinishEntryAnime = true;
    }


    public override IEnumerator exitPhase()
    {
        // The sort type is saved before the exit animation, so the next visit opens with the same
        // order.
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.setData<int>(LOCAL_DATA_KEY_SORT_TYPE, (int)mSortType);
        SingletonMonoBehaviour<DataFrameCtrl>.Instance.localData.save();
        
        mUiSlideList.ForEach(x => x.playOut());
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.isPlay) {
            yield return null;
        }

        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSortDialogId);
        
        isFinishEntryAnime = true;
    }


    public IEnumerator receiver(GameObject obj)
    {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
        // Switches on the GameObject name, not on the CtrlObject strVal as the detail phase does.
        switch (obj.name) {
            //--------------------------------
            //共通
            //--------------------------------
            case "bt_com_back": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                manager.backPhase();
                break;
            }

            case "bt_com_sort": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mSortDialogId) == false) {
                    mSortDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/SortDialog");
                }
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSortDialogId, true);

                break;
            }

            default: {

				// IndexOf returning 0 means the name starts with the prefix; the inner switch then
				// uses strVal to tell the sort dialog's buttons apart.
				if (obj.name.IndexOf("dlg_bt_") == 0) {
					switch (ctrl.strVal) {
						case "SortDialogClose": {
							SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
							SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
							break;
						}

						case "Sort": {
							SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
							// The new sort type comes from the button's intVal.
							sort((SortDialog.SORT_TYPE)ctrl.intVal);
							SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSortDialogId);
							break;
						}
					}

				} else if (obj.name.IndexOf("Card_") == 0) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					CardPanelCtrl card_ctrl = obj.GetComponent<CardPanelCtrl>();
					// The detail phase reads the card from its static fields, so it has to be set
					// before the phase change.
					CardDetailPhase.setDetailCard(card_ctrl.cardBag);
					manager.changePhase(CardDetailPhase.PHASE_NAME);
				}


            	break;
			}
			
		}
        yield break;
    }


    /// <summary>
    /// Updates the stored type, re-sorts the shown list and changes the header button sprite to
    /// match; the value is only written to local data in exitPhase.
    /// </summary>
    private void sort(SortDialog.SORT_TYPE sort_type)
    {
        mSortType = sort_type;
        mCardListCtrl.sort(sort_type);
        HeaderSort header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.SORT) as HeaderSort;
        header.setSpriteBtSort(sort_type);
    }
}
