/// <summary>
/// Two separate sets of integer constants whose values overlap: 0x00–0x09 name the parts of one
/// dialog entry (caption, body, button labels, sub body), and 0–35 number individual dialogs. Both
/// sets use 0–9, so a bare int cannot show which set it came from, and callers must know which role
/// an argument has.
/// </summary>
public class DB_DIALOG
{
    /// <summary>
    /// Part indexes run without gaps from 0x00 to 0x09, so anything sized by them needs ten slots.
    /// </summary>
    public const int CAPTION = (0x00);
    public const int BODY    = (0x01);

    public const int BT_NAME_OK  = (0x02);
    public const int BT_NAME_YES = (0x03);
    public const int BT_NAME_NO  = (0x04);

    /// <summary>
    /// The four extra button labels take 0x05–0x08, which puts SUB_BODY at 0x09, after them.
    /// </summary>
    public const int BT_NAME_ETC_0 = (0x05);
    public const int BT_NAME_ETC_1 = (0x06);
    public const int BT_NAME_ETC_2 = (0x07);
    public const int BT_NAME_ETC_3 = (0x08);

    public const int SUB_BODY = (0x09);



    /// <summary>
    /// Dialog IDs run from 0 to 35 with no gaps or duplicates, so a new dialog would take 36.
    /// </summary>
    public const int CARD_STRENGTHEN_ERROR_UNSET_MATERIAL       = (0);
    public const int CARD_STRENGTHEN_ERROR_SHORTAGE_MONEY       = (1);
    public const int CARD_EVOLUTION_ERROR_SHORTAGE_MATERIAL     = (2);
    public const int CARD_EVOLUTION_ERROR_SHORTAGE_CARD_LV      = (3);
    public const int CARD_EVOLUTION_ERROR_SHORTAGE_MONEY        = (4);
    public const int FRIEND_LIST_FRIEND_UNSET_CONFIRM           = (5);
    public const int FRIEND_LIST_FRIEND_UNSET_COMPLETE          = (6);
    public const int FRIEND_PENDING_CONFIRM_AGREE_COMPLETE      = (7);
    public const int FRIEND_PENDING_CONFIRM_REJECT_COMPLETE     = (8);
    public const int FRIEND_REQUEST_LIST_CANCEL_CONFIRM         = (9);
    public const int FRIEND_REQUEST_LIST_CANCEL_COMPLETE        = (10);
    public const int FRIEND_SEARCH_REQUEST_COMPLETE             = (11);
    public const int FRIEND_INFO_GREET_CONFIRM                  = (12);
    public const int FRIEND_INFO_GREET_COMPLETE                 = (13);
    public const int GACHA_SELECT_PLAY_RARE_CONFIRM             = (14);
    public const int GACHA_SELECT_PLAY_FRIEND_CONFIRM           = (15);
    public const int SHOP_PURCHASE_LIST_FAILED                  = (16);
    public const int SHOP_PURCHASE_CHARGE_SUCCESS               = (17);
    public const int SHOP_PURCHASE_CARDLIMIT_SUCCESS            = (18);
    public const int SHOP_PURCHASE_REQUEST                      = (19);
    public const int SHOP_PURCHASE_CANCEL                       = (20);
    public const int SHOP_PURCHASE_FAILED                       = (21);
    /// <summary>
    /// The store-off message has two IDs, 22 and 23, so the caller picks the one that matches the
    /// platform.
    /// </summary>
    public const int SHOP_PURCHASE_OFF_ANDROID                  = (22);
    public const int SHOP_PURCHASE_OFF_IOS                      = (23);
    public const int SHOP_PURCHASE_CARDLIMIT                    = (24);
    public const int RACE_RETIRE_CONFIRM                        = (25);
    public const int RACE_CONTINUE_RETURN_CONFIRM               = (26);
    public const int RACE_CONTINUE_PURCHASE_CONFIRM             = (27);
    public const int RACE_POINT_MAX_LOW_ERROR                   = (28);
    /// <summary>
    /// Sale confirmations come in pairs, each with an _SR variant one number higher: 29/30 for the
    /// detail view and 31/32 for the list.
    /// </summary>
    public const int CARD_DETAIL_SALE_CONFIRM                   = (29);
    public const int CARD_DETAIL_SALE_CONFIRM_SR                = (30);
    public const int CARD_SALE_CONFIRM                          = (31);
    public const int CARD_SALE_CONFIRM_SR                       = (32);
    public const int CARD_SALE_FAILURE                          = (33);
    public const int TAKEOVER_INPUT_COMPLETE                    = (34);
    public const int RACE_RESULT_GET_FP                         = (35);
}
