/*
 * Shows one tank's detail window. It finds the tank's save record in a general's equipped deck or
 * in the loose tank list, computes its combat stats at the saved level, and folds in each equipped
 * item. It then writes the values into the labels and tints the stats that items changed. Equip,
 * replace and unequip change the save record's item slots, send displaced items back to the
 * inventory and close any open popups. They then rebuild the item menu and redraw this window from
 * the saved deck and card indices. The static equipSlotRef names the slot those actions target and
 * is set from outside this class.
 */
using UnityEngine;
using TMPro;


public class TankDetails : MonoBehaviour {
    /// <summary>
    /// The slot index that the equip, replace and unequip actions and the duplicate check use.
    /// Being static, it is shared by every instance.
    /// </summary>
    public static int equipSlotRef;

    public UserData.TankSaveData tankSave;

    [HideInInspector]
    public UnitData displayTank;

    public TextMeshProUGUI tankName;
    public TextMeshProUGUI tankNormalName;

    public TextMeshProUGUI tankLevel;
    public TextMeshProUGUI tankCost;
    public UnityEngine.UI.Text curXP;
    public UnityEngine.UI.Text nextXP;

    /// <summary>
    /// Experience held and experience needed for the next level; the bar shows their ratio.
    /// </summary>
    private float curXPval;
    private float nextXPval;

    public CustomBarModifier barUpdate;

    public Color statColorOriginal;
    public Color statColorModified;

    //Stats
    public TextMeshProUGUI range;
    public TextMeshProUGUI speed;
    public TextMeshProUGUI rotation;
    public TextMeshProUGUI evasion;

    public TextMeshProUGUI hp;
    public TextMeshProUGUI damage;
    public TextMeshProUGUI fireRate;
    public TextMeshProUGUI armor;

    public TextMeshProUGUI critRate;
    public TextMeshProUGUI critHit;
    public TextMeshProUGUI accuracy;
    public TextMeshProUGUI penetration;

    public UnityEngine.UI.Image portrait;
    public UnityEngine.UI.Image rarity;
    public UnityEngine.UI.Image tankTypeDisplay;

    public Sprite[] tankRatingList;
    public Sprite[] tankTypeList;

    public ItemEquipSlotRef[] equipSlots;

    [HideInInspector]
    public ItemDictionary itemDictionary;

    public ItemPopup equipPopup;
    public ItemPopup itemPopup;
    public ItemMenu itemMenu;

    public GameObject duplicateItemWarning;

    public UnityEngine.UI.Button upradeButton;

    public GameObject abilityDisplayActive;
    public GameObject abilityDisplayPassive;

    [HideInInspector]
    public UnitDictionary tankDictionary;

    /// <summary>
    /// Deck and card indices from the last initialization. reset_window, the item actions and the
    /// upgrade switch reuse them to show the same tank again. A negative deck index means the card
    /// index points into UserData.tankList.
    /// </summary>
    int deckRefSave;
    int cardRefSave;

    public SceneObjectSwapperAccScript sceneSwapper;

    /// <summary>
    /// Uses the modified color when an equipped item changed this stat, otherwise the original
    /// color.
    /// </summary>
    void set_color(TextMeshProUGUI text, bool modified)
    {
        if (modified)
        {
            text.color = statColorModified;
        }
        else
        {
            text.color = statColorOriginal;
        }
    }

    /// <summary>
    /// Redraws with the last shown unit data and saved indices, so an earlier initialize_window
    /// call must have set them.
    /// </summary>
    public void reset_window()
    {
        initialize_window(displayTank, deckRefSave, cardRefSave);
    }

    /// <summary>
    /// Full redraw. A deckRef of 0 or more picks cardRef from that general's equipped list; a
    /// negative deckRef, such as -1, takes cardRef from the tank list.
    /// </summary>
    public void initialize_window(UnitData unitData, int deckRef, int cardRef)
    {
        Debug.Log("Activate detail window!");

        gameObject.SetActive(true);

        if (deckRef >= 0)
        {
            tankSave = UserData.generals[deckRef].equippedSaveData[cardRef];
        }
        else
        {
            tankSave = UserData.tankList[cardRef];
        }

        deckRefSave = deckRef;
        cardRefSave = cardRef;

        displayTank = unitData;

        UnitData.TankCombatData combatData = UnitData.get_unit_combat_data(unitData, tankSave.level);

        //Item Stat modifications
        bool[] modified = new bool[(int)Stats.NUM_STATS];

        for (int statIter = 0; statIter < (int)Stats.NUM_STATS; statIter++)
        {
            modified[statIter] = false;
        }

        // Each slot that does not hold the empty ID "000000" adds its item's effect to combatData
        // in slot order and flags the stats it touched.
        for (int itemIter = 0; itemIter < UserData.NUMITEMS; itemIter++)
        {
            if (tankSave.items[itemIter].itemID != "000000")
            {
                Item.calculate_item_stat(ref combatData, tankSave.items[itemIter], ref modified);
            }
        }

        tankName.text = unitData.myData.unitName;
        if (unitData.myData.normalName != null)
        {
            tankNormalName.text = unitData.myData.normalName;
        }
        else
        {
            tankNormalName.text = string.Empty;
        }

        // The upgrade button is disabled once the tank reaches the game's maximum level.
        upradeButton.interactable = (tankSave.level < GameData.MAXLEVEL);

        tankLevel.text = "Lv." + tankSave.level.ToString();
        // Rarity counts from 1, so rarity 1 uses the first sprite in tankRatingList.
        rarity.sprite = tankRatingList[unitData.myData.rarity - 1];
        tankTypeDisplay.sprite = tankTypeList[(int)unitData.myData.tankType];

        curXPval = tankSave.experience;
        nextXPval = BaseUnitStat.get_exp_value(tankSave.level, unitData.myData.rarity);

        // The fill ratio is current experience over the amount needed at this level; 50 of 200
        // fills the bar to 0.25.
        barUpdate.update_bar(tankSave.experience / nextXPval);
        tankCost.text = "Cost " + displayTank.myData.tankCost.ToString();

        range.text = System.Math.Round(combatData.range, 2).ToString();
        set_color(range, modified[(int)Stats.RANGE]);

        speed.text = System.Math.Round(combatData.moveSpeed, 2).ToString();
        set_color(speed, modified[(int)Stats.MOVE]);

        rotation.text = System.Math.Round(combatData.turnSpeed, 2).ToString();
        set_color(rotation, modified[(int)Stats.TURN]);

        // Percentage stats are rounded to two decimals and given a percent sign.
        evasion.text = System.Math.Round(combatData.evasion, 2).ToString() + '%';
        set_color(evasion, modified[(int)Stats.EVE]);

        hp.text = combatData.hp.ToString();
        set_color(hp, modified[(int)Stats.HP]);

        damage.text = combatData.damage.ToString();
        set_color(damage, modified[(int)Stats.DMG]);

        // Fire rate is shown as the inverse of reload time: a reload time of 0.8 shows 1.25.
        fireRate.text = (System.Math.Round(1.0f / combatData.reloadTime, 2)).ToString("F2");
        set_color(fireRate, modified[(int)Stats.RKE]);

        armor.text = combatData.armor.ToString();
        set_color(armor, modified[(int)Stats.ARM]);

        accuracy.text = System.Math.Round(combatData.accuracy, 2).ToString() + '%';
        set_color(accuracy, modified[(int)Stats.ACC]);

        critRate.text = System.Math.Round(combatData.critRate, 2).ToString() + '%';
        set_color(critRate, modified[(int)Stats.CRC]);

        critHit.text = System.Math.Round(combatData.critHit, 2).ToString() + '%';
        set_color(critHit, modified[(int)Stats.CRH]);

        penetration.text = System.Math.Round(combatData.armorPen, 2).ToString() + '%';
        set_color(penetration, modified[(int)Stats.PEN]);

        // Each ability panel is shown only when the tank has that ability. Child 0 of the panel
        // takes the title and child 1 the description.
        if (displayTank.myData.abilityData != null)
        {
            abilityDisplayActive.SetActive(true);
            abilityDisplayActive.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = displayTank.myData.abilityData.abilityName + " (Active):";
            abilityDisplayActive.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = displayTank.myData.abilityData.abilityDescription;
        }
        else
        {
            abilityDisplayActive.SetActive(false);
        }

        if (displayTank.myData.passiveAbility != null)
        {
            abilityDisplayPassive.SetActive(true);
            abilityDisplayPassive.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = displayTank.myData.passiveAbility.GetComponent<PassiveAbility>().abilityName + " (Passive):";
            abilityDisplayPassive.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = displayTank.myData.passiveAbility.GetComponent<PassiveAbility>().abilityDescription;
        }
        else
        {
            abilityDisplayPassive.SetActive(false);
        }

        portrait.sprite = displayTank.TankPortraitXL;

        // An item popup that is still open is toggled closed before the slots are rebuilt.
        if (itemPopup.gameObject.activeSelf)
        {
            itemPopup.GetComponent<TargetScaleModifier>().toggle_popup();
        }

        initialize_equip_slots();
    }

    /// <summary>
    /// Redraws from indices alone. It finds the save record, then looks up its unit data by tank
    /// ID, using the shared unit dictionary when none is assigned.
    /// </summary>
    public void initialize_window(int deckRef, int cardRef)
    {
        if (deckRef >= 0)
        {
            tankSave = UserData.generals[deckRef].equippedSaveData[cardRef];
        }
        else
        {
            tankSave = UserData.tankList[cardRef];
        }

        if (tankDictionary == null)
        {
            tankDictionary = UnitDictionary.unitDictionaryRef;
        }

        initialize_window(tankDictionary.get_unit_data(tankSave.tankID), deckRef, cardRef);
    }

    public int DeckRefSave
    {
        get { return deckRefSave; }
    }

    public int CardRefSave
    {
        get { return cardRefSave; }
    }

    /// <summary>
    /// A null, empty or "000000" item ID gives an empty slot; any other ID fills the slot from the
    /// saved item.
    /// </summary>
    void initialize_equip_slots()
    {
        for (int i = 0; i < UserData.NUMITEMS; i++)
        {
            if (!string.IsNullOrEmpty(tankSave.items[i].itemID) && tankSave.items[i].itemID != "000000")
            {
                equipSlots[i].initialize_item_equip_slot(tankSave.items[i], i);
            }

            else
            {
                equipSlots[i].initialize_item_empty_slot(i);
            }
        }
    }

    /// <summary>
    /// Returns the selected slot's item to the inventory and writes the empty ID into the slot. It
    /// then closes the equip popup if open and refreshes both the item list and this window.
    /// </summary>
    public void unequip_item()
    {
        UserData.add_item(tankSave.items[equipSlotRef]);
        tankSave.items[equipSlotRef] = new UserData.ItemData() { itemID = "000000" };

        if (equipPopup.gameObject.activeSelf)
        {
            equipPopup.GetComponent<TargetScaleModifier>().toggle_popup();
        }

        itemMenu.initialize_item_window(0);
        initialize_window(deckRefSave, cardRefSave);
    }

    /// <summary>
    /// Returns true when another slot already holds an item of the same subtype as the item picked
    /// in the item menu. The target slot itself is skipped, so its own item never blocks a swap.
    /// </summary>
    bool check_duplicate_item()
    {
        UserData.ItemData itemInfo = UserData.fetch_item(ItemMenu.itemIcon.ItemType, ItemMenu.itemIcon.ItemRef);

        for (int i = 0; i < UserData.NUMITEMS; i++)
        {
            if (i != equipSlotRef)
            {
                if (tankSave.items[i].itemID != "000000")
                {
                    Item checkItem = ItemDictionary.curItemDictionary.find_item_by_ID(itemInfo.itemID);
                    Item itemEquipped = ItemDictionary.curItemDictionary.find_item_by_ID(tankSave.items[i].itemID);

                    Debug.Log("Item to equip: " + checkItem.name);
                    Debug.Log("Item equipped: " + itemEquipped.name);

                    if (checkItem.itemSubType == itemEquipped.itemSubType)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void equip_item()
    {
        if (!check_duplicate_item())
        {
            // An item already in the slot goes back to the inventory before it is overwritten; an
            // empty slot adds nothing.
            if (tankSave.items[equipSlotRef].itemID != "000000")
            {
                UserData.add_item(tankSave.items[equipSlotRef]);
            }

            if (itemPopup.gameObject.activeSelf)
            {
                itemPopup.GetComponent<TargetScaleModifier>().toggle_popup();
            }

            if (equipPopup.gameObject.activeSelf)
            {
                equipPopup.GetComponent<TargetScaleModifier>().toggle_popup();
            }

            // The slot takes the item data returned by the picked icon's remove_item_reference.
            tankSave.items[equipSlotRef] = ItemMenu.itemIcon.remove_item_reference();

            itemMenu.initialize_item_window(0);
            initialize_window(deckRefSave, cardRefSave);
        }
        else
        {
            // When the tank already carries an item of that subtype, nothing changes and the
            // warning is shown.
            duplicateItemWarning.SetActive(true);
        }
    }

    /// <summary>
    /// Works like equip_item, except that the slot's current entry is always sent to the inventory,
    /// even when it is empty, and the slot is cleared before the new item is placed.
    /// </summary>
    public void replace_item()
    {
        if (!check_duplicate_item())
        {
            UserData.add_item(tankSave.items[equipSlotRef]);
            tankSave.items[equipSlotRef] = new UserData.ItemData() { itemID = "000000" };

            if (itemPopup.gameObject.activeSelf)
            {
                itemPopup.GetComponent<TargetScaleModifier>().toggle_popup();
            }

            if (equipPopup.gameObject.activeSelf)
            {
                equipPopup.GetComponent<TargetScaleModifier>().toggle_popup();
            }

            tankSave.items[equipSlotRef] = ItemMenu.itemIcon.remove_item_reference();

            itemMenu.initialize_item_window(0);
            initialize_window(deckRefSave, cardRefSave);
        }
        else
        {
            duplicateItemWarning.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the equip popup for the chosen slot. It toggles the popup only when it is hidden,
    /// mirroring the other calls, which toggle only when it is shown.
    /// </summary>
    public void equip_slot_selected(int slotRef)
    {
        equipPopup.initialize_equip_popup(tankSave, slotRef, this);

        if (!equipPopup.gameObject.activeSelf)
        {
            equipPopup.GetComponent<TargetScaleModifier>().toggle_popup();
        }

        itemPopup.set_item_button();
    }

    public void send_to_upgrade()
    {
        // Passes the saved deck and card indices to the scene swapper's upgrade switch.
        sceneSwapper.switch_to_upgrade(deckRefSave, cardRefSave, 1);
    }
}
