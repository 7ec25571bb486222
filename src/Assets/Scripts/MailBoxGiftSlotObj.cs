/*
 * Drives one mailbox message row, showing the message's title, text, expiry, quantity and reward
 * icon. On collection it grants the reward to UserData, removes the message from
 * UserData.mailBoxData by its stored index and asks the parent MailBox to rebuild. Tanks take the
 * quantity as their level and wait for a running save before the unit animation plays. Resources
 * save afterwards only when asked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MailBoxGiftSlotObj : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI msgText;
    public TextMeshProUGUI expDateText;
    public TextMeshProUGUI itemAmount;
    public Image itemIconDis;

    MailBox parentWindow;

    public Sprite oilSpriteRef;
    public Sprite metalSpriteRef;
    public Sprite currencySpriteRef;
    public Sprite coreSpriteRef;
    public Sprite blueSpriteRef;

    /// <summary>
    /// Index of this message in UserData.mailBoxData, used later to remove it by position.
    /// </summary>
    int slotCtr;
    string itemRef;
    int itemQuantity;

    public void initialize_gift_slot(int inSlotCtr, MailBoxData inputData, MailBox window)
    {
        parentWindow = window;

        slotCtr = inSlotCtr;
        titleText.text = inputData.msgTitle;
        msgText.text = inputData.msgContent;
        expDateText.text = "Expires: ";
        // Convert.ToInt32 throws on non-numeric text and gives 0 for null; the text itself is
        // shown unchanged as the amount.
        itemQuantity = System.Convert.ToInt32(inputData.itemQuantity);
        itemAmount.text = inputData.itemQuantity;

        // A year of 9999, as in DateTime.MaxValue, marks a message that never expires.
        if (inputData.expDate.Year == 9999)
        {
            expDateText.text += "Never";
        }
        else
        {
            expDateText.text += inputData.expDate.ToShortDateString() + " " + inputData.expDate.ToShortTimeString();
        }

        //Get item content icon
        itemRef = inputData.itemContent;
        UnitData unitCheck = UnitDictionary.unitDictionaryRef.get_unit_data(inputData.itemContent);
        Item itemCheck = ItemDictionary.curItemDictionary.find_item_by_ID(inputData.itemContent);
        // The five fixed resource names are checked before the unit and item lookups; if nothing
        // matches, the icon keeps whatever sprite it already had.
        if (inputData.itemContent == "OIL")
        {
            itemIconDis.sprite = oilSpriteRef;
        }
        else if (inputData.itemContent == "METAL")
        {
            itemIconDis.sprite = metalSpriteRef;
        }
        else if (inputData.itemContent == "CURRENCY")
        {
            itemIconDis.sprite = currencySpriteRef;
        }
        else if (inputData.itemContent == "CORES")
        {
            itemIconDis.sprite = coreSpriteRef;
        }
        else if (inputData.itemContent == "BLUEPRINT")
        {
            itemIconDis.sprite = blueSpriteRef;
        }
        else if (unitCheck != null)//check if tank
        {
            itemIconDis.sprite = unitCheck.TankFaceSprite;
        }
        else if (itemCheck != null)//check if item
        {
            itemIconDis.sprite = itemCheck.itemSprite;
        }
    }

    public void remove_reference(bool save)
    {
        // Removal is by position, so slotCtr must still match this message's index when collected,
        // or a different message is dropped.
        UserData.mailBoxData.RemoveAt(slotCtr);
        parentWindow.initialize_mailbox();
    }

    IEnumerator display_tank_window(int level, bool save)
    {
        remove_reference(false);
        // For tanks the quantity is the level: a message with quantity 5 creates a level 5 tank.
        UserData.add_tank_to_collection(UserData.create_new_tank(itemRef, level), false, false, save);

        while (WCFServerConnection.SaveInProgress) //Wait for save to be done before triggering animation.
        {
            yield return null;
        }

        UserData.show_unit_animation(true);
    }

    public void collect_mail_item(bool save)//per message
    {
        //Check type of status.
        UnitData unitCheck = UnitDictionary.unitDictionaryRef.get_unit_data(itemRef);
        Item itemCheck = ItemDictionary.curItemDictionary.find_item_by_ID(itemRef);

        // Unit and item lookups come before the resource names here, the reverse of the icon order
        // in initialize_gift_slot.
        if (unitCheck != null)//check if tank
        {
            parentWindow.StartCoroutine(display_tank_window(itemQuantity, save)); //The window outlives this slot, which its rebuild destroys
        }
        else if (itemCheck != null)//check if item
        {
            // An item grant adds a single item whatever the quantity, and this path does not use
            // the save flag.
            remove_reference(false);
            UserData.add_item(UserData.create_new_item(itemCheck));
        }
        else if (itemRef == "OIL")
        {
            add_resource(UserData.ResourceType.OIL, itemQuantity, save);
        }
        else if (itemRef == "METAL")
        {
            add_resource(UserData.ResourceType.METAL, itemQuantity, save);
        }
        else if (itemRef == "CURRENCY")
        {
            add_resource(UserData.ResourceType.CURRENCY, itemQuantity, save);
        }
        else if (itemRef == "CORES")//cores
        {
            // CORES messages are granted as the SUPPLY resource.
            add_resource(UserData.ResourceType.SUPPLY, itemQuantity, save);
        }
        else if (itemRef == "BLUEPRINT")
        {
            add_resource(UserData.ResourceType.BLUEPRINT, itemQuantity, save);
        }
    }

    private void add_resource(UserData.ResourceType resType, int itemQuantity, bool save)
    {
        // The message is removed before the resource is added, so by the time of any save it is
        // already gone from the list.
        remove_reference(false);
        UserData.add_resource(resType, itemQuantity);

        if (save)
        {
            AmazonCognitoServices.SavePlayerData(showSaveFeedback: true);
        }
    }
}
