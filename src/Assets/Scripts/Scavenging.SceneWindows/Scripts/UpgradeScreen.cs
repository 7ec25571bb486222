/*
 * Upgrade window where one main card absorbs chosen spare tanks for XP. initialize_cards records
 * where the card lives and fills the stats panel and the grid of selectable small cards. Grid
 * cards call add_cards_to_upgrade and remove_cards_from_upgrade with UserData.tankList indices,
 * which keep the XP total, the currency cost and tanksToDelete in step. kill_cards checks
 * currency, applies the XP and level-ups, removes the chosen tanks, charges currency, updates the
 * achievement, starts UpgradingAnimation, clears the grid and saves. The animation later calls
 * reinitialize_screen to rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeScreen : CardManageWindow {
    public SceneObjectSwapperAccScript sceneSwapper;
    public FullCardDisplay mainCardDisplay;
    public GameObject smallCardPrefab;
    public GameObject smallCardGrid;
    public TextMeshProUGUI experienceRequirement;
    public TextMeshProUGUI potentialGain;
    public TextMeshProUGUI popupCurrency;
    public TextMeshProUGUI popupXP;
    public CustomBarModifier xpBar;
    public TextMeshProUGUI statHP;
    public TextMeshProUGUI statRANG;
    public TextMeshProUGUI statACC;
    public TextMeshProUGUI statCRT;
    public TextMeshProUGUI statCRTChance;
    public TextMeshProUGUI statMOV;
    public TextMeshProUGUI statEVA;
    public TextMeshProUGUI statDMG;
    public UpgradingAnimation upgradeAnim;
    public Button upgradeButton;
    public TextMeshProUGUI buttonText;
    public GameObject notEnoughResourcePopup;
    private int deckSlot;
    private int cardSlot;
    private UserData.TankSaveData mainCard;

    [HideInInspector]
    private int prevWindow;

    public List<CardManageWindow.CardStorageEntry> smallCardList = new List<CardManageWindow.CardStorageEntry>();
    /// <summary>
    /// Holds tankList indices as they were at selection time. They stay meaningful only until
    /// kill_cards rebuilds tankList.
    /// </summary>
    public List<int> tanksToDelete = new List<int>();

    private int currentXp;
    private int nextXp;
    private int runningTotal;
    private int currencyCost;
    public List<GameObject> cardObjects;

    private int maxAllowedSelections = 10;

    private int currentSelections;

    private int levelUpCtr;

    private float initRatio;
    private float finalRatio;

    /// <summary>
    /// A deckSlot of 0 or more means a general's equipped card, and a negative one means cardSlot
    /// indexes UserData.tankList. previous selects the back target in back_button_handler.
    /// </summary>
    public void initialize_cards(int deckSlotIn, int cardSlotIn, int previous) {
        deckSlot = deckSlotIn;
        cardSlot = cardSlotIn;

        prevWindow = previous;

        if (UserData.tankList.Count > 0) {
            smallCardList = sort_card_list(UserData.tankList, 1);
        }

        initialize_main_card();
        initialize_small_cards(smallCardList);

        //Used for announcing that loading is done
        UIScreenSwapper.loadingComplete = true;
    }


    private void initialize_main_card() {
        UnitData dispUnitData = new UnitData();
        int statScale = 0;
        if (deckSlot >= 0) {
            //Main Card
            mainCard = UserData.generals[deckSlot].equippedSaveData[cardSlot];
        } else {
            //Main Card
            mainCard = UserData.tankList[cardSlot];
        }
        mainCardDisplay.initialize_unit_card(mainCard, -1, cardSlot);
        dispUnitData = UnitDictionary.unitDictionaryRef.get_unit_data(mainCard.tankID);
        // The level drives only hp and damage, through unitScalingStat. The other stats are shown
        // unscaled.
        statScale = mainCard.level;

        statHP.text = dispUnitData.myData.unitScalingStat.get_scale_stat(statScale).hp.ToString();
        statRANG.text = dispUnitData.myData.range.ToString();
        statACC.text = dispUnitData.myData.accuracy.ToString();
        statCRT.text = dispUnitData.myData.critHit.ToString();
        statCRTChance.text = dispUnitData.myData.critRate.ToString();
        statMOV.text = dispUnitData.myData.moveSpeed.ToString();
        statEVA.text = dispUnitData.myData.evasion.ToString();
        statDMG.text = dispUnitData.myData.unitScalingStat.get_scale_stat(statScale).damage.ToString();

        currentXp = mainCard.experience;


        // Selection state resets each time the main card is shown, so a rebuilt grid starts with
        // nothing chosen.
        runningTotal = 0;
        currencyCost = 0;
        currentSelections = 0;
        tanksToDelete.Clear();

        update_popup();
        nextXp = BaseUnitStat.get_exp_value(mainCard.level, dispUnitData.myData.rarity);
        experienceRequirement.text = currentXp + "/" + nextXp;

        // Example: 30 of 120 XP gives a bar of 0.25.
        xpBar.update_bar(((float)currentXp) / BaseUnitStat.get_exp_value(mainCard.level, dispUnitData.myData.rarity));
    }

    private void initialize_small_cards(List<CardStorageEntry> smallCards) {
        for (int i = 0; i < smallCards.Count; i++) {
            if (deckSlot >= 0) {
                GameObject tempCard = create_card(smallCards[i]);
                // While the tutorial waits for SELECT_CARD, only the first grid card can be
                // clicked.
                if (OVTutorialSystem.tutorialSystemMessage == "SELECT_CARD" && i != 0) {
                    tempCard.GetComponent<Button>().enabled = false;
                }
            } else {
                // The main card is left out of its own grid, so it can never be selected to feed
                // itself.
                if (smallCards[i].i_cardRef != cardSlot) {
                    create_card(smallCards[i]);
                }
            }
        }
    }


    private GameObject create_card(CardStorageEntry smallCards) {
        var newCard = GameObject.Instantiate(smallCardPrefab);
        UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(smallCards.tankData.tankID);
        newCard.GetComponent<SmallCardDisplay>().initialize_unit_card(unitData, smallCards.tankData.level, -1, smallCards.i_cardRef);
        newCard.GetComponent<SmallCardAction>().upgradeHandler = this;
        newCard.transform.SetParent(smallCardGrid.transform);
        // SetParent keeps world scale by default, so the local scale is reset to 1.
        newCard.transform.localScale = new Vector3(1f, 1f, 1f);

        cardObjects.Add(newCard);
        return newCard;
    }

    public bool add_cards_to_upgrade(int cardCtr) {
        // Returning false once 10 cards are chosen lets the caller refuse the toggle.
        if (currentSelections < maxAllowedSelections) {
            Debug.Log("Current selections: " + currentSelections);
            set_potential_xp(runningTotal + calculate_exp_return(cardCtr));
            currencyCost += calculate_currency_requirement(UserData.tankList[cardCtr]);
            currentSelections++;
            tanksToDelete.Add(cardCtr);
            update_popup();
            return true;
        }
        return false;
    }

    public bool remove_cards_from_upgrade(int cardCtr) {
        if (currentSelections > 0) {
            // This subtracts the same XP and cost that adding gave, for the same index.
            set_potential_xp(runningTotal - calculate_exp_return(cardCtr));
            currencyCost -= calculate_currency_requirement(UserData.tankList[cardCtr]);
            currentSelections--;
            tanksToDelete.Remove(cardCtr);
            update_popup();
            return true;
        }
        return false;
    }

    private void set_potential_xp(int value) {
        runningTotal = value;
        potentialGain.text = "Gain +" + runningTotal + " XP";
    }

    private int calculate_currency_requirement (UserData.TankSaveData saveData) {
        // Example: a level 3 tank costs 10 + 60 = 70.
        return 10 + (20 * saveData.level);
    }

    private void check_card_level () {
        if (mainCard.level >= GameData.MAXLEVEL) {
            upgradeButton.interactable = false;
            buttonText.text = "Maxed";
        }
    }

    private void update_popup() {
        popupCurrency.text = "-" + currencyCost;
        popupXP.text = "+" + runningTotal;

        // The button works only with a selection and a main card below MAXLEVEL. check_card_level
        // then labels a maxed card.
        upgradeButton.interactable = (tanksToDelete.Count > 0) && mainCard.level < GameData.MAXLEVEL;
        check_card_level();

    }
    
    /// <summary>
    /// The XP given is 10% of the requirements for levels 0 up to level-1, plus rarity squared
    /// times 100, floored. If a level 2, rarity 3 tank's requirements were 50 and 80, it gives 13 +
    /// 900 = 913.
    /// </summary>
    private int calculate_exp_return(int cardCtr) {
        int totalExp = 0;
        for (int i = 0; i < UserData.tankList[cardCtr].level; i++) {
            UnitData getUnitData = UnitDictionary.unitDictionaryRef.get_unit_data(UserData.tankList[cardCtr].tankID);
            totalExp += BaseUnitStat.get_exp_value(i, getUnitData.myData.rarity);
        }
        return (int)Mathf.Floor(totalExp * 0.1f + (Mathf.Pow (UnitDictionary.unitDictionaryRef.get_unit_data(UserData.tankList[cardCtr].tankID).myData.rarity, 2) * 100));
    }

    public void kill_cards() {
        // Without enough currency, only the popup shows and nothing else changes.
        if (currencyCost <= UserData.currency.curResourceCount) {
            //Calculate the exp for the progress bar
            UnitData unitData = UnitDictionary.unitDictionaryRef.get_unit_data(mainCard.tankID);
            // This is read before add_xp changes the experience, so the animation starts from the
            // old fill.
            float startRatio = ((float)mainCard.experience) / ((float)BaseUnitStat.get_exp_value(mainCard.level, unitData.myData.rarity));

            //Do level up calcuations
            add_xp();

            //Destroy Logic
            List<UserData.TankSaveData> leftoverTanks = new List<UserData.TankSaveData>();
            List<UserData.TankSaveData> destroyedTanks = new List<UserData.TankSaveData>();
            for (int i = 0; i < UserData.tankList.Count; i++) {
                if (!tanksToDelete.Contains(i)) {
                    leftoverTanks.Add(UserData.tankList[i]);
                } else {
                    UserData.totalUpgradeCount++;
                    destroyedTanks.Add(UserData.tankList[i]);
                }
            }
            UserData.tankList = leftoverTanks;
            // When the main card is in tankList, its index moves down by one for each removed
            // index below it. Example: cardSlot 5 with {1, 3, 7} deleted becomes 3. This must run
            // before tanksToDelete is cleared.
            if (deckSlot < 0) cardSlot -= tanksToDelete.FindAll(x => x < cardSlot).Count;
            tanksToDelete.Clear();

            //Update the smallcard grid
            if (UserData.tankList.Count > 0) {
                smallCardList = sort_card_list(UserData.tankList, 1);
            }

            UserData.add_resource(UserData.ResourceType.CURRENCY, -currencyCost);
            UIScreenSwapper.ResourceCanvasSwitchModify(false);

            AchievementData.update_achievement (AchievementData.AchieveType.UPGRADES, UserData.totalUpgradeCount);

            // The end ratio and the number of levels gained come from apply_xp_to_card.
            upgradeAnim.initialize_cards(mainCard, destroyedTanks, startRatio, finalRatio, mainCard.level, mainCard.level + levelUpCtr);

            // The grid is emptied here and rebuilt by reinitialize_screen when the animation is
            // dismissed.
            for (int i = 0; i < smallCardGrid.transform.childCount; i++) {
                GameObject.Destroy(smallCardGrid.transform.GetChild(i).gameObject);
            }

            // Saved only after every list, level and currency change is made.
            AmazonCognitoServices.SavePlayerData(true);
        } else {
            notEnoughResourcePopup.SetActive(true);
        }
    }

    public void reinitialize_screen() {
        //Reinitialize Main Card
        initialize_main_card();
        //Reinitialize small card grid
        smallCardList = sort_card_list(UserData.tankList, 1);
        initialize_small_cards(smallCardList);
        UIScreenSwapper.ResourceCanvasSwitchModify(true);
    }


    /// <summary>
    /// The same slot rule as initialize_main_card is used. runningTotal is cleared only after
    /// apply_xp_to_card has used it.
    /// </summary>
    private void add_xp() {
        if (deckSlot >= 0) {
            apply_xp_to_card(UserData.generals[deckSlot].equippedSaveData[cardSlot]);
        } else {
            apply_xp_to_card(UserData.tankList[cardSlot]);
        }
        set_potential_xp(0);
    }

    private void apply_xp_to_card(UserData.TankSaveData tank) {
        tank.experience += runningTotal;
        initRatio = (float)tank.experience / (float)BaseUnitStat.get_exp_value(tank);

        levelUpCtr = 0;
        // The requirement for the current level is subtracted before the level rises. Example: 320
        // XP with requirements of 100 at level 2 and 150 at level 3 leaves level 4 with 70 XP and
        // levelUpCtr at 2. At MAXLEVEL the leftover XP stays.
        while (tank.level < GameData.MAXLEVEL && tank.experience >= BaseUnitStat.get_exp_value(tank)) {
            tank.experience -= BaseUnitStat.get_exp_value(tank);
            levelUpCtr++;
            tank.level++;
        }

        finalRatio = (float)tank.experience / (float)BaseUnitStat.get_exp_value(tank);

        //Pop the tank back in
        if (deckSlot >= 0) {
            // Writes the updated tank back to the slot add_xp read it from.
            UserData.generals[deckSlot].equippedSaveData[cardSlot] = tank;
        } else {
            UserData.tankList[cardSlot] = tank;
        }
    }

    private int level_up(UserData.TankSaveData tank, int xpGain) {
        int currentThreshold = BaseUnitStat.get_exp_value(tank);
        // The leftover starts from the stored XP plus runningTotal, and each level passed raises
        // tank.level.
        int remainder = tank.experience + runningTotal;
        while (remainder >= currentThreshold && tank.level < GameData.MAXLEVEL) {
            remainder -= currentThreshold;
            tank.level += 1;
            currentThreshold = BaseUnitStat.get_exp_value(tank);
        }
        return remainder;
    }

    private IEnumerator move_progress_bar (CustomBarModifier bar, float oldRatio, float newRatio) {
        float currentRatio = oldRatio;
        while (currentRatio <= newRatio) {
            // The bar eases 10% of the remaining gap per frame, then the main card is redrawn.
            currentRatio = Mathf.Lerp(currentRatio, newRatio, 0.1f);
            bar.update_bar(currentRatio);
            yield return new WaitForEndOfFrame();
        }
        initialize_main_card();
        yield return null;
    }

    private IEnumerator move_progress_bar(CustomBarModifier bar, float oldRatio, float newRatio, float overFlowRatio) {
        float currentRatio = oldRatio;
        while (currentRatio <= newRatio) {
            currentRatio = Mathf.Lerp(currentRatio, newRatio, 0.1f);
            bar.update_bar(currentRatio);
            yield return null;
        }
        Debug.Log("Reset bar");
        initialize_main_card();
        // After the first fill, the bar restarts from 0 and the one-stage version runs up to
        // overFlowRatio.
        bar.update_bar(0);
        StartCoroutine(move_progress_bar(bar, 0, overFlowRatio));
        yield return null;
    }

    public void back_button_handler () {
        // 0 returns to the collection and 1 to the army scene. Any other value does nothing.
        if (prevWindow == 0) {
            sceneSwapper.switch_to_collection();
        }
        else if (prevWindow == 1) {
            sceneSwapper.switch_to_army_scene();
        }
    }
}
