/*
 * Shows the detail screen for one card and routes its button events to the sale, evolution and
 * strengthen flows. A caller first stores the card in static fields through one of the
 * setDetailCard overloads, then switches to this phase. startPhase reads those fields to fill the
 * header, the main panel and the sub panel, and plays the slide-in tweens. receiver dispatches on
 * the pressed control's strVal and opens dialogs, sends the sell request or changes phase. A
 * successful sale refreshes player and card data and returns to the previous phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailPhase : BaseHomePhase
{
    public const string PHASE_NAME = "CardDetailPhase";


    /// <summary>
    /// Tweens from the shared header and from this phase's own children, collected together so that
    /// entry and exit can wait on all of them as one group.
    /// </summary>
    private List<BaseUiTween> mUiSlideList;
    private CardDetailPanelCtrl mCardDetailPanelCtrl;
    private CardDetailSubPanelCtrl mCardDetailSubPanelCtrl;

    /// <summary>
    /// Static so that setDetailCard can set it before this phase instance runs; startPhase
    /// dereferences it, so a setDetailCard overload must be called before the phase starts.
    /// </summary>
    private static CardBase mCardBaseData;
    /// <summary>
    /// Null unless the card came from the player's bag; the sub panel hides its sale, evolution and
    /// strengthen buttons when this is null, so the handlers that read it are only reached for bag
    /// cards.
    /// </summary>
    private static CardBag mCardBagData;


    private int mTutorialDialogIdx;
    /// <summary>
    /// Set the first time the expand dialog is registered and reused after that; exitPhase releases
    /// it.
    /// </summary>
    private int mExpandCardDialogId;
    private int mSaleConfirmDialogId;



    public override IEnumerator initPhase()
    {
        mUiSlideList = new List<BaseUiTween>();
        mUiSlideList.AddRange(SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.transform.GetComponentsInChildren<BaseUiTween>());
        mUiSlideList.AddRange(this.gameObject.transform.GetComponentsInChildren<BaseUiTween>());

        mCardDetailPanelCtrl = this.gameObject.GetComponentInChildren<CardDetailPanelCtrl>();
        mCardDetailSubPanelCtrl = this.gameObject.GetComponentInChildren<CardDetailSubPanelCtrl>();


        // -1 marks that no tutorial dialog is open yet, which nextTutorial tests before it plays a
        // previous dialog out.
        mTutorialDialogIdx = -1;
		
		yield return StartCoroutine( base.initPhase() );
    }

    public override IEnumerator startPhase()
    {
        //ヘッダー
        SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.setHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.CARD_DETILE, CommonUiHeaderCtrl.CAPTION_TYPE.NONE);
        HeaderCardDetail header = SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.getHeaderWindow(CommonUiHeaderCtrl.HEADER_TYPE.CARD_DETILE)
            as HeaderCardDetail;

        DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;

        //カード情報の表示
        MstItemCard mst_card = data_frame.mstItemCardAll.getData(mCardBaseData.item_id);
        MstChar mst_chara = data_frame.mstCharAll.getData(mst_card.char_id);
        
        header.setLabelCaption(mst_chara.char_name);
        header.setLabelHighSchoolName(mst_chara.school_name);

        mCardDetailPanelCtrl.init(mCardBaseData);
        mCardDetailSubPanelCtrl.init(mCardBagData);

        // Only at this exact tutorial step does the phase show a tutorial dialog before its entry
        // animation.
        if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 98) {
            yield return StartCoroutine(nextTutorial());
        }

        // The footer is hidden on this screen; exitPhase plays it back in.
        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playOut();
        mUiSlideList.ForEach(x => x.playIn());
        // FindIndex returns -1 only when no tween is still playing, so the loop waits one frame at
        // a time until every slide has finished.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0) {
            yield return null;
        }


        yield return StartCoroutine(base.startPhase());
    }

    public override IEnumerator exitPhase()
    {
        mUiSlideList.ForEach(x => x.playOut());
        // Also waits for any dialog animation, so the dialogs are not released while they are
        // still playing.
        while (mUiSlideList.FindIndex(x => x.isPlay) >= 0 || SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {
            yield return null;
        }

        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mExpandCardDialogId);
        SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSaleConfirmDialogId);

        SingletonMonoBehaviour<CommonUiFooterCtrl>.Instance.playIn();

       
        yield return StartCoroutine(base.exitPhase());        
    }

	/// <summary>
	/// Asks the tutorial controller for the next dialog, swaps it in for the one currently shown,
	/// and then calls addIdx. When there is both a previous and a new dialog, the previous one is
	/// played out fully before the new one is played in, because each playInOutDialog call waits
	/// for its own animation to end.
	/// </summary>
	private IEnumerator nextTutorial()
	{
		int prevDialogIdx = mTutorialDialogIdx;
		mTutorialDialogIdx = SingletonMonoBehaviour<TutorialCtrl>.Instance.createDialog();
		
		if( mTutorialDialogIdx == -1 ){
			if( prevDialogIdx != -1 ){
				yield return StartCoroutine(playInOutDialog(prevDialogIdx, false));
			}
			
		}else{
		   if (prevDialogIdx != -1) {
				yield return StartCoroutine(playInOutDialog(prevDialogIdx, true));
				yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, false));
			} else {
				yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, false));
			}
		}
		
		SingletonMonoBehaviour<TutorialCtrl>.Instance.addIdx();
		yield break;
	}

    
	
	/// <summary>
	/// Plays one dialog in or out and returns only once that dialog has stopped animating, so
	/// callers can chain dialogs strictly in sequence.
	/// </summary>
	private IEnumerator playInOutDialog(int dialog_idx, bool is_out)
	{
		if (is_out) {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(dialog_idx, false);
		} else {
			SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(dialog_idx, false);
		}
		while (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog(dialog_idx)) {
			yield return null;
		}
		yield break;
	}


    public override IEnumerator receiver(GameObject obj)
    {
        CtrlObject ctrl = obj.GetComponent<CtrlObject>();
        BaseManager manager = SingletonMonoBehaviour<GameCtrl>.Instance.currentManager;
        // Dispatches on the CtrlObject strVal, which the panel controllers set to their EVENT_BT_
        // constants.
        switch (ctrl.strVal) {
            //--------------------------------
            //共通
            //--------------------------------
            case "HeaderFrame_EventButtonBack": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                manager.backPhase();
                break;
            }

            //---------------------------------
            //カード情報パネルボタン
            //---------------------------------
            case "CardDetailPanelCtrl_EventButtonExpand": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                // Registers the expand dialog prefab only once; later presses reuse the same id
                // and just re-initialise the dialog with the current card.
                if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isRegistDialog(mExpandCardDialogId) == false) {
                    mExpandCardDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Home/Dialog/CardDetailExpandDialog");
                }
                CardDetailExpandDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<CardDetailExpandDialog>(mExpandCardDialogId);
                dialog.init(mCardBaseData.item_id);

                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mExpandCardDialogId, true);

                break;
            }

            case "CardDetailExpandDialog_EventButtonBack": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mExpandCardDialogId);
                break;
            }


            //---------------------------------
            //カード詳細サブパネルボタン
            //---------------------------------
            case "CardDetailSubPanelCtrl_EventButtonSale": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                // The rarity comparison only picks which of two values is passed as the first
                // dialog argument.
                bool is_in_srcard = (int)mCardBagData.getMstItemCard().rarity >= 9;
                // The confirm dialog is released and registered again on every press, so it never
                // shows data left over from a previous card.
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.releaseDialog(mSaleConfirmDialogId);
                mSaleConfirmDialogId = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.registDialog("Prefabs/Common/Dialog/CardSaleConfirmDialog");

                CardSaleConfirmDialog dialog = SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.getDialog<CardSaleConfirmDialog>(mSaleConfirmDialogId);
                dialog.setDialogData(
                    is_in_srcard ? 30 : 29,
                    mCardBagData.getCardNameText(true),
                    SingletonMonoBehaviour<DataFrameCtrl>.Instance.player.money,
                    mCardBagData.getSaleCost()
                );

                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playInDialog(mSaleConfirmDialogId);
                break;
            }

            case "CardSaleConfirmDialog_EventButtonYes": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);

                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSaleConfirmDialogId);

                List<long> sale_card_list = new List<long>();
                sale_card_list.Add(mCardBagData.card_idx);
                // The server takes an array of card indexes; only this single card is sent. The
                // result arrives in requestPlaySellCardSuccess.
                SingletonMonoBehaviour<NetworkCtrl>.Instance.player_sell_card(requestPlaySellCardSuccess, sale_card_list.ToArray());
                break;
            }

            case "CardSaleConfirmDialog_EventButtonNo": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_03);
                SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.playOutDialog(mSaleConfirmDialogId);
                break;
            }

            case "CardDetailSubPanelCtrl_EventButtonEvolution": {

                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                
                // The base card is stored on CardEvolutionSelectBasePhase, while the phase entered
                // is CardEvolutionConfirmPhase.
                CardEvolutionSelectBasePhase.selectBaseCardIdx = mCardBagData.card_idx;
                manager.changePhase(CardEvolutionConfirmPhase.PHASE_NAME);
                break;
            }

            case "CardDetailSubPanelCtrl_EventButtonStrengthen": {
                SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
                
                CardStrengthenSelectBasePhase.selectBaseCardIdx = mCardBagData.card_idx;
                // Resets the material selection to an empty list, so that no materials picked
                // earlier carry over into the confirm phase.
                CardStrengthenSelectMaterialPhase.selectMaterialCardIdxList = new List<long>();
                manager.changePhase(CardStrengthenConfirmPhase.PHASE_NAME);
                break;
            }
			
			
			// Ignored while any dialog is animating, so repeated taps during a transition do
			// nothing.
			case "dlg_bt_ok":
				if (SingletonMonoBehaviour<CommonUiDialogCtrl>.Instance.isPlayDialog()) {break;}
				
				if (SingletonMonoBehaviour<TutorialCtrl>.Instance.tutorialIdx == 99) {
					SingletonMonoBehaviour<SoundCtrl>.Instance.playSe(SoundDefine.SOUND_ID.SE_01);
					// The tutorial dialog is played out completely before the phase goes back.
					yield return StartCoroutine(playInOutDialog(mTutorialDialogIdx, true));
					manager.backPhase();
				}
				
				break;
			
            default:
                // Unhandled events go to the base receiver, which is started as its own coroutine
                // and not awaited.
                StartCoroutine(base.receiver(obj));
                break;
        }
        yield break;
    }

    //---------------------------------------------
    // カード個別ダイアログからの呼び出しではないとき
    //---------------------------------------------
    public static void setDetailCard(int item_id, int card_lv, int attack, int stamina, int assist_skill_lv) 
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        
        json.Add("item_id", item_id);
        json.Add("level", card_lv);
        json.Add("attack", attack);
        json.Add("stamina", stamina);
        json.Add("assist_skill_lv", assist_skill_lv);
        
        mCardBaseData = new CardBase(json);
        mCardBagData = null;
    }

    /// <summary>
    /// Shows an unowned item card at level 1 with its master attack and stamina; assist skill level
    /// is 1 if the card has an assist skill and 0 otherwise.
    /// </summary>
    public static void setDetailCard( ItemBase item_base )
    {
        MstItemCard mst_base = SingletonMonoBehaviour<DataFrameCtrl>.Instance.mstItemCardAll.getData(item_base.item_id);
        setDetailCard( mst_base.item_id, 1, mst_base.attack, mst_base.stamina, mst_base.have_assist_skill ? 1 : 0 );
    }

    public static void setDetailCard( CardBase card_base )
    {
        mCardBaseData = card_base;
        mCardBagData = null;
    }

    //------------------------
    // カード詳細の設定
    //------------------------
    public static void setDetailCard(CardBag card_bag)
    {
        mCardBaseData = card_bag;
        mCardBagData = card_bag;
    }
    




    //---------------------------
    // カード売却通信結果
    //---------------------------
    private void requestPlaySellCardSuccess(RequestBase nobj)
    {
        Head.ERROR_CODE err_code = nobj.head.err_code;
        switch (err_code) {
            case Head.ERROR_CODE.NONE: {
                RequestAPItoMSGP request = (RequestAPItoMSGP)nobj;
                DataFrameCtrl data_frame = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
                data_frame.updatePlayer(request.response["player"] as IDictionary);
                List<CardBag> card_list = Cymemex.Server.Response.Data.createResponseDataList<CardBag>(request.response["card_list"] as IList);
                // int.Parse throws if the returned value is not a plain integer.
                int num = int.Parse(request.response["num"].ToString());
                int num_max = int.Parse(request.response["num_max"].ToString());
                data_frame.updateCardList(card_list.ToArray(), num, num_max);
                SingletonMonoBehaviour<CommonUiHeaderCtrl>.Instance.updateInfo();
                SingletonMonoBehaviour<GameCtrl>.Instance.currentManager.backPhase();
                break;
            }
            default: {
                base.requestFailure(nobj);
                break;
            }
        }
    }

}
