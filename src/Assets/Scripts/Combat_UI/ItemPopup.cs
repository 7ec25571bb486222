/*
 * Shows one item's sprite, its name with upgrade level, its main stat and its rolled attributes in
 * a popup that either the item menu or the tank detail screen opens. The opening screen is kept as
 * state: the item menu path sets itemMenuScreen, while the tank path clears it and sets
 * tankDetailScreen, and every later action tests itemMenuScreen first. An upgrade reads the item,
 * adds an attribute through UserData and stores the item back in the inventory or on the tank. It
 * then refreshes the owning screen and rebuilds the popup and the emblem upgrade window from the
 * stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class ItemPopup : MonoBehaviour
{
    
    public Image itemImageDisplay;
    public TextMeshProUGUI itemNameDisplay;
    /// <summary>
    /// Entry 0 shows the item's main stat and entries from 1 onward show one rolled attribute each,
    /// so the array needs at least one more entry than the item has attributes.
    /// </summary>
    public TextMeshProUGUI[] statDisplay;
    /// <summary>
    /// One marker per upgrade level; the first upgradeCount markers take the achieved color and the
    /// rest take the other color.
    /// </summary>
    public Image[] upgradeTier;
    public Color upgradeAchievedColor;
    public Color notAchievedColor;
    public EmblemUpgradeWindow upgradeWindow;
    public GameObject equipButton;
    public GameObject replaceButton;
    public GameObject unequipButton;
    /// <summary>
    /// Opened by replace_item_trigger, whose button appears only when the selected tank slot
    /// already holds an item.
    /// </summary>
    public GameObject replaceItemPopup;
    private ItemMenu itemMenuScreen;          //A reference to the item menu screen
    private TankDetails tankDetailScreen;     //A reference to the tank detail screen

    private int itemType;           //A reference to the type of item selected
    /// <summary>
    /// Reassigned after an upgrade, because UserData.replace_item returns the slot the item ends up
    /// in.
    /// </summary>
    private int slotRef;            //A reference to the slot the item is in
   

    /// <summary>
    /// Used only when the popup was opened from the tank detail screen; upgrades write straight
    /// into tankData.items at tankItemSlot.
    /// </summary>
    private UserData.TankSaveData tankData;     //The current tank the player has selected
    private int tankItemSlot;

    /// <summary>
    /// If the equip slot selected on the tank detail window already shows an item, only the replace
    /// button is offered, otherwise only equip; unequip is never offered on this path.
    /// </summary>
    public void set_item_button()
    {
        if(itemMenuScreen != null && itemMenuScreen.tankDetailWindow.equipSlots[TankDetails.equipSlotRef].ItemDisplay != null)
        {
            equipButton.SetActive(false);
            unequipButton.SetActive(false);
            replaceButton.SetActive(true);
        }
        else
        {
            equipButton.SetActive(true);
            unequipButton.SetActive(false);
            replaceButton.SetActive(false);
        }
        
    }

    /// <summary>
    /// On the tank path the item is already equipped, so only unequip is shown.
    /// </summary>
    private void set_equip_button()
    {
        equipButton.SetActive(false);
        replaceButton.SetActive(false);
        unequipButton.SetActive(true);
    }


    //This initializes the item popup in the item menu screen.
    public void initialize_item_popup(int itemTypeIn, int slotRefIn, ItemMenu itemMenuScreenRef)
    {
        //Get the item from user data
        itemType = itemTypeIn;
        slotRef = slotRefIn;

        UserData.ItemData itemData = UserData.fetch_item(itemTypeIn, slotRefIn);
        // tankDetailScreen is not cleared here, so later actions take the inventory path only
        // because they test itemMenuScreen first.
        itemMenuScreen = itemMenuScreenRef;

        
        //Set the equip buttons
        set_item_button();
        
      
        display_item_info(itemData);
    }

    //This initializes the item popup for tank detail menu
    public void initialize_equip_popup(UserData.TankSaveData tankRef, int slotRef, TankDetails tankDetailScreenRef)
    {
        UserData.ItemData itemData = tankRef.items[slotRef];

        tankData = tankRef;
        tankItemSlot = slotRef;
        // With the item menu reference cleared, emblem upgrade, upgrade and close take the tank
        // branch even if this popup was last opened from the item menu.
        itemMenuScreen = null;

       
        set_equip_button();
        

        display_item_info(itemData);

        tankDetailScreen = tankDetailScreenRef;
    }

    //This initializes the emblem upgrade window with the correct item data.
    public void initialize_emblem_upgrade()
    {
       
        // If neither screen reference is set, the upgrade window is left as it was.
        if (itemMenuScreen != null)
        {
            upgradeWindow.initialize(UserData.fetch_item(itemType, slotRef), this);
            return;
        }

        if(tankDetailScreen != null)
        {
            upgradeWindow.initialize(tankData.items[tankItemSlot], this);
            return;
        }

        

    }

    /// <summary>
    /// Re-runs the matching initializer so the name, markers and stats reflect the stored item,
    /// then passes the same data to the upgrade window so both views agree after an upgrade.
    /// </summary>
    public void reinitialize_popup()
    {
        
        if (itemMenuScreen != null)
        {
            //Redisplay the items with the correct stats
            initialize_item_popup(itemType, slotRef, itemMenuScreen);
            upgradeWindow.initialize(UserData.fetch_item(itemType, slotRef), this);
            return;
        }

        if(tankDetailScreen != null)
        {
            //Redisplay the items with the correct stats
            initialize_equip_popup(tankData, tankItemSlot, tankDetailScreen);
            upgradeWindow.initialize(tankData.items[tankItemSlot], this);
            return;
        }
    }

    

    //Display the item by setting the on screen UI text and images
    private void display_item_info(UserData.ItemData itemData)
    {
        // The catalog entry supplies the sprite, name and base stats; the per-copy ItemData
        // supplies the upgrade count, rarity and attributes.
        Item itemInfo = ItemDictionary.curItemDictionary.find_item_by_ID(itemData.itemID);
        itemImageDisplay.sprite = itemInfo.itemSprite;
        itemNameDisplay.text = itemInfo.itemName;
        
        //set if upgraded
        if(itemData.upgradeCount > 0)
        {
            // An item with upgradeCount 3 appears as its name followed by " +3".
            itemNameDisplay.text += " +" + itemData.upgradeCount;
        }


        for (int i = 0; i < upgradeTier.Length; i++)
        {
            // With upgradeCount 3 and five markers, markers 0 to 2 get the achieved color and
            // markers 3 and 4 get the other color.
            if (itemData.upgradeCount > i)
            {
                // The alpha is forced to 1 on the serialized colors themselves, so markers display
                // opaque whatever alpha was set in the inspector.
                upgradeAchievedColor.a = 1.0f;
                upgradeTier[i].color = upgradeAchievedColor;
            }
            else
            {
                notAchievedColor.a = 1.0f;
                upgradeTier[i].color = notAchievedColor;
            }
        }

        //1st stat
        display_stat(statDisplay[0], itemInfo, Item.get_item_stat_multiplier(itemData.itemRarity, itemData.upgradeCount));


        // All attribute lines are hidden first, so lines left over from an earlier item with more
        // attributes do not stay visible.
        for (int i = 1; i < statDisplay.Length; i++ )
        {
            statDisplay[i].gameObject.SetActive(false);
        }

       
        for (int i = 0; i < itemData.itemAttributes.Count; i++)
        {
            //attributes

            statDisplay[i + 1].gameObject.SetActive(true);
            display_attribute(statDisplay[i + 1], itemData.itemAttributes[i]);
        }
    }

    //Display the item stat
    private void display_stat(TextMeshProUGUI textMesh, Item itemInfo, float multiplier)
    {
        //1st stat
        if (itemInfo.hpVal > 0)
        {
            // Only the first positive stat in this order is shown, so an item with both HP and
            // armor displays HP, and with no positive stat the text keeps its old content. The
            // cast applies to hpVal alone, so a base of 120.7 with a multiplier of 1.5 shows 180.
            textMesh.text = "HP: " + (int)itemInfo.hpVal * multiplier;
        }

        else if (itemInfo.armorVal > 0)
        {
            textMesh.text = "Armor: " + itemInfo.armorVal * multiplier;
        }

        else if (itemInfo.damageVal > 0)
        {
            textMesh.text = "Damage: " + itemInfo.damageVal * multiplier;
        }

        else if (itemInfo.accuracyIncrease > 0)
        {
            // Percentage stats are rounded to two decimals after scaling by the rarity and upgrade
            // multiplier.
            textMesh.text = "Accuracy: " + System.Math.Round(itemInfo.accuracyIncrease * multiplier, 2) + "%";
        }

        else if (itemInfo.attackRangeMod > 0)
        {
            textMesh.text = "Range: " + System.Math.Round(itemInfo.attackRangeMod * multiplier, 2);
        }

        else if (itemInfo.turretRotationSpeed > 0)
        {
            textMesh.text = "Rotation: " + System.Math.Round(itemInfo.turretRotationSpeed * multiplier, 2) + "%";
        }


        else if (itemInfo.evasionIncrease > 0)
        {
            textMesh.text = "Evasion: " + System.Math.Round(itemInfo.evasionIncrease * multiplier, 2) + "%";
        }

        else if (itemInfo.attackSpeed > 0)
        {
            textMesh.text = "Attack Speed: " + System.Math.Round(itemInfo.attackSpeed * multiplier, 2) + "%";
        }

        else if (itemInfo.movementIncrease > 0)
        {
            textMesh.text = "Move Speed: " + System.Math.Round(itemInfo.movementIncrease * multiplier, 2) + "%";
        }

        else if (itemInfo.critHit > 0)
        {
            textMesh.text = "Crit Multiplier: " + System.Math.Round(itemInfo.critHit * multiplier, 2) + "%";
        }

        else if (itemInfo.critRate > 0)
        {
            textMesh.text = "Crit Rate: " + System.Math.Round(itemInfo.critRate * multiplier, 2) + "%";
        }

        else if (itemInfo.penetration > 0)
        {
            textMesh.text = "Penetration: " + System.Math.Round(itemInfo.penetration * multiplier, 2) + "%";
        }
    }

    /// <summary>
    /// Each known attribute ID sets the text to its GameData per-stack value times stackCount, and
    /// an unknown ID leaves the text unchanged. Range and speed values are rounded to two decimals,
    /// while armor, damage reduction, evasion, penetration, crit and accuracy values are rounded to
    /// one.
    /// </summary>
    private void display_attribute(TextMeshProUGUI text, UserData.ItemAttribute display)
    {
        if (display.attributeID == "RNG")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_RNG * display.stackCount, 2) + " Range";
        }

        if(display.attributeID == "ATKSPD")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_ATKSPD * display.stackCount, 2) + "% Attack Speed";
        }

        if(display.attributeID == "ROT")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_ROT * display.stackCount, 2) + "% Rotation Speed";
        }

        if (display.attributeID == "MOVESPD")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_MOVESPD * display.stackCount, 2) + "% Move Speed";
        }

        if(display.attributeID == "ARM")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_ARM * display.stackCount, 1) + " Armor";
        }

        if(display.attributeID == "ARMPER")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_ARMPER * display.stackCount, 1) + "% Damage Reduction";
        }

        if(display.attributeID == "EVA")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_EVA * display.stackCount, 1) + "% Evasion";
        }

        if(display.attributeID == "PEN")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_PEN * display.stackCount, 1) + "% Penetration";
        }

        if(display.attributeID == "CRIT")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_CRIT * display.stackCount, 1) + "% Crit Multiplier";
        }

        if(display.attributeID == "CRITRATE")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_CRITRATE * display.stackCount, 1) + "% Crit Rate";
        }

        if(display.attributeID == "ACC")
        {
            text.text = "+" + System.Math.Round(GameData.ATTRIBUTE_ACC * display.stackCount, 1) + "% Accuracy";
        }

        if(display.attributeID == "HP")
        {
            // HP and damage are truncated to whole numbers rather than rounded.
            text.text = "+" + (int)(GameData.ATTRIBUTE_HP * display.stackCount) + " HP";
        }

        if (display.attributeID == "DMG")
        {
            text.text = "+" + (int)(GameData.ATTRIBUTE_DMG * display.stackCount) + " Damage";
        }
    }

    //Equip item button functionality
    public void equip_item_trigger()
    {
        // The equip button is shown only by set_item_button on the item menu path, so
        // itemMenuScreen is set whenever this runs from that button.
        itemMenuScreen.equip_item();
    }

    public void replace_item_trigger()
    {
        replaceItemPopup.SetActive(true);
    }

    public void unequip_item_trigger()
    {
        // The unequip button is shown only on the tank path, where tankDetailScreen is set.
        tankDetailScreen.unequip_item();
    }

    //Upgrade item functionality
    public void upgrade_item_trigger()
    {
        
        if(itemMenuScreen != null)
        {
            // add_item_attribute changes this data through ref, and replace_item then stores it;
            // at the maximum count the item is stored back unchanged and the screens still
            // refresh.
            UserData.ItemData upgradedItem = UserData.fetch_item(itemType, slotRef);

            //Check for max upgrade count (15)
            if (upgradedItem.upgradeCount != GameData.ITEM_UPGRADE_MAX)
            {
                //add the new attribute
                UserData.add_item_attribute(ref upgradedItem);
            }


            //Replace the item data
            slotRef = UserData.replace_item(itemType, slotRef, upgradedItem);

            //Redisplay the items with the correct stats
            itemMenuScreen.display_items();
        }

        else if(tankDetailScreen != null)
        {
            // Same flow for the tank path: the upgraded value is written back into tankData.items
            // at the same index, and the tank detail window is reset to show it.
            UserData.ItemData upgradedItem = tankData.items[tankItemSlot];

            //Check for max upgrade count (15)
            if (upgradedItem.upgradeCount != GameData.ITEM_UPGRADE_MAX)
            {
                //add the new attribute
                UserData.add_item_attribute(ref upgradedItem);
            }

            tankData.items[tankItemSlot] = upgradedItem;

            
            //Redisplay the items with the correct stats
            tankDetailScreen.reset_window();
        }

        // Runs after the stored data is updated and, on the item menu path, after slotRef takes
        // the returned slot, so the popup re-reads the upgraded item.
        reinitialize_popup();
    }
    
    /// <summary>
    /// Clears the static icon reference for the screen that opened the popup, then lets the
    /// TargetScaleModifier on this object toggle the popup; with neither screen set, nothing
    /// happens.
    /// </summary>
    public void close_item_popup()
    {
        if(itemMenuScreen != null)
        {
            ItemMenu.itemIcon = null;
            GetComponent<TargetScaleModifier>().toggle_popup();
            return;
        }

        if (tankDetailScreen != null)
        {
            ItemMenu.equipIcon = null;
            GetComponent<TargetScaleModifier>().toggle_popup();
            return;
        }
        
    }


}
