/*
 * Keeps the player's mail in UserData.mailBoxData and shows it as slots in one of two tabs, gifts
 * or messages. The static receive_mail overloads append mail and save player data when asked to
 * and unlockAllTiles is false. initialize_mailbox rebuilds the visible slots for the current tab,
 * treating a mail as a gift only when its itemContent names a resource keyword, a known unit or a
 * known item; toggle_ui flips the tab and rebuilds. get_all_mail_box collects every shown slot and
 * then saves once.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;

public class MailBoxData
{
    public string msgTitle;
    public string msgContent;
    public DateTime expDate;
    public string itemContent;
    public string itemQuantity;
    public int itemType;
}

public class MailBox : MonoBehaviour
{
    public GameObject mailBoxGiftSlotObj;
    public GameObject mailBoxWindowHolder;

    /// <summary>
    /// Counts the slots built for the current tab, which is used to tell whether the other tab has
    /// mail.
    /// </summary>
    int slotDisplayCtr = 0;

    public GameObject giftInstruction;
    public GameObject messageInstruction;

    private bool showGift = true;

    public GameObject giftIcon;
    public GameObject messageIcon;

    /// <summary>
    /// For internal message use
    /// </summary>
    /// <param name="inputData"></param>
    public static void receive_mail(MailBoxData inputData)
    {
        // Delegates with saveData false, so nothing is saved.
        receive_mail(inputData, false);
    }

    public static void receive_mail(MailBoxData inputData, bool saveData)
    {
        UserData.mailBoxData.Add(inputData);

        if (GameData.unlockAllTiles == false && saveData)
        {
            AmazonCognitoServices.SavePlayerData(showSaveFeedback: true);
        }
    }

    /// <summary>
    /// For server message use
    /// </summary>
    public static void receive_mail(string title, string msg, string item, int quantity, bool saveData)
    {
        MailBoxData data = new MailBoxData();
        data.msgTitle = title;
        data.msgContent = msg;
        // A far-future expiry; itemType is left at 0.
        data.expDate = new DateTime(9999, 1, 1);
        data.itemContent = item;
        // The quantity is stored as text, e.g. 50 becomes "50".
        data.itemQuantity = quantity.ToString();

        UserData.mailBoxData.Add(data);

        if (GameData.unlockAllTiles == false && saveData)
        {
            AmazonCognitoServices.SavePlayerData(showSaveFeedback: true);
        }
    }

    public void clear_window()
    {
        for (int i = 0; i < mailBoxWindowHolder.transform.childCount; i++)//Just to make sure that we destroy all children in the UI box
        {
            Destroy(mailBoxWindowHolder.transform.GetChild(i).gameObject);
        }
    }

    public void get_all_mail_box()
    {
        // Walks the children from last to first, calling collect_mail_item(false) on each, and
        // saves only once after the loop.
        for (int i = mailBoxWindowHolder.transform.childCount - 1; i >= 0; i--)
        {
            GameObject slot = mailBoxWindowHolder.transform.GetChild(i).gameObject;
            slot.GetComponent<MailBoxGiftSlotObj>().collect_mail_item(false);
        }

        AmazonCognitoServices.SavePlayerData(showSaveFeedback: true);
    }

    public bool check_valid_item(string inputData)
    {
        // Both lookups run before the keyword checks, even when inputData is one of the keywords.
        UnitData unitCheck = UnitDictionary.unitDictionaryRef.get_unit_data(inputData);
        Item itemCheck = ItemDictionary.curItemDictionary.find_item_by_ID(inputData);

        if (inputData == "OIL")
        {
            return true;
        }
        else if (inputData == "METAL")
        {
            return true;
        }
        else if (inputData == "CURRENCY")
        {
            return true;
        }
        else if (inputData == "CORES")
        {
            return true;
        }
        else if (inputData == "BLUEPRINT")
        {
            return true;
        }
        else if (unitCheck != null)
        {
            return true;
        }
        else if (itemCheck != null)
        {
            return true;
        }

        return false;
    }

    public void initialize_mailbox()
    {
        giftIcon.SetActive(false);
        messageIcon.SetActive(false);

        clear_window();

        slotDisplayCtr = 0;

        for (int i = 0; i < UserData.mailBoxData.Count; i++)
        {
            // A slot is built only when the mail's kind matches the tab: a gift has non-empty,
            // valid itemContent, and anything else is a message.
            if (showGift == (!string.IsNullOrEmpty(UserData.mailBoxData[i].itemContent) && check_valid_item(UserData.mailBoxData[i].itemContent)))
            {
                Debug.Log("Mailbox obj created!");
                GameObject newObj = Instantiate(mailBoxGiftSlotObj);
                newObj.transform.SetParent(mailBoxWindowHolder.transform);
                newObj.transform.localScale = new Vector3(1, 1, 1);
                newObj.transform.position = new Vector3(0, 0, 0);
                (showGift ? giftIcon : messageIcon).SetActive(true);
                slotDisplayCtr++;
                // Passes i, the mail's position in UserData.mailBoxData, to the slot.
                newObj.GetComponent<MailBoxGiftSlotObj>().initialize_gift_slot(i, UserData.mailBoxData[i], this);
            }
        }

        // The other tab's icon lights when some mail was not shown here; e.g. 5 mails with 3 gifts
        // in the gift tab gives 3 slots and 5 - 3 = 2, so the message icon turns on.
        if (showGift)
        {
            messageIcon.SetActive(UserData.mailBoxData.Count - slotDisplayCtr > 0);
        }
        else
        {
            giftIcon.SetActive(UserData.mailBoxData.Count - slotDisplayCtr > 0);
        }
    }

    public void toggle_ui()
    {
        showGift = !showGift;

        if (showGift)
        {
            giftInstruction.SetActive(true);
            messageInstruction.SetActive(false);
        }
        else
        {
            messageInstruction.SetActive(true);
            giftInstruction.SetActive(false);
        }

        initialize_mailbox();
    }
}
