/*
 * Fills the continue dialog from the player's ticket and retry counts. It attaches both item
 * images and prints the remaining counts. It then picks dialog text entry 27 when no retries
 * remain, or 26 otherwise, and sets the no-button mode to match.
 */
using UnityEngine;

public class ContinueCheckDialog : DialogWindow
{
    public GameObject m_TicketItemSprite;
    public GameObject m_ContinueItemSprite;
    public GameObject m_TicketNumText;
    public GameObject m_ContinueNumText;

    public void setDialogData(Texture ticketTex, Texture continueTex)
    {
        DataFrameCtrl dfc = SingletonMonoBehaviour<DataFrameCtrl>.Instance;
        //チケット画像設定
        AssetImage.attach(m_TicketItemSprite, ticketTex);
        //コンティニュー画像設定
        AssetImage.attach(m_ContinueItemSprite, continueTex);

        int captionString = 0;

        //現在のチケット枚数
        m_TicketNumText.GetComponent<UILabel>().text = "[FF9900]残り[-]" + dfc.player.ticket_num + "[FF9900]枚";
        //コンティニュー回数
        m_ContinueNumText.GetComponent<UILabel>().text = "[FF9900]残り[-]" + dfc.player.charge_race_retry + "[FF9900]回";

        if (dfc.player.charge_race_retry <= 0)
        {//購入
            captionString = 27;
            setCtrlTypeNoBt(0, "purchase");
        }
        else
        {//回復
            captionString = 26;
            setCtrlTypeNoBt(0, "charge");
        }

        if (dfc.player.ticket_num <= 0)
        {//チケットに持ち合わせがない
            // With zero or fewer tickets, the yes button stops taking clicks and its mode becomes
            // "none".
            mDlgBtYesObj.collider.enabled = false;
            setCtrlTypeYesBt(0, "none");
        }
        else
        {
            //チケットに持ち合わせがある
            setCtrlTypeYesBt(0, "ticket");
        }

        setLabelCaption(dfc.getDialogStrVal(captionString, DB_DIALOG.CAPTION));
        setLabelBody(dfc.getDialogStrVal(captionString, DB_DIALOG.BODY));
        setLabelYesBt(dfc.getDialogStrVal(captionString, DB_DIALOG.BT_NAME_YES));
        setLabelNoBt(dfc.getDialogStrVal(captionString, DB_DIALOG.BT_NAME_NO));
    }
}
