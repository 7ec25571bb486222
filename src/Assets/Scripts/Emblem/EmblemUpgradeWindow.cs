/*
 * Runs an item upgrade window. initialize copies the image, name and stats from an ItemPopup,
 * colors the tiers already achieved and computes the cost and chance. upgrade_attempt deducts the
 * currency, rolls a number and starts charge_bar; a success calls the popup's
 * upgrade_item_trigger, and a failure hands off to uncharge_bar, which reinitializes the popup.
 * Failure stacks kept in UserData raise the chance until a success resets them, and Update shows
 * the live currency each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EmblemUpgradeWindow : MonoBehaviour {

  public Image        itemImage;  // Image of item in upgrade
  public Text         itemName;   // Name of item in upgrade
  public TextMeshProUGUI playerCurrency;    // PLayer currency

  public TextMeshProUGUI[] statDisplay;    // Duplicated stats.
  /// <summary>
  /// Base chance in percent, indexed by the current upgradeCount from 0 to 14.
  /// </summary>
  public int[]        successRates = new int[15];

  public Image[]      upgradeTier;  // List of upgrade tiers
  public Button       upgradeButton;  // Upgrade button
  public TextMeshProUGUI upgradeChanceText; // Chance text
  public TextMeshProUGUI upgradeCostText; // Currency cost for upgrade.
  public Image        chargingBar;  // Bar charged during an upgrade attempt

  // Particle effects
  public GameObject   particleSuccess;

  public AudioSource  chargingUpSound;
  public AudioSource  successSound;
  public AudioSource  failureSound;

  public Color        upgradeAchievedColor; // Color of achieved tier.
  public Color        notAchievedColor;     // Color of unachieved tier.

  private ItemPopup   popupRef;           // Reference to the item popup
  private int         upgradeCost;
  private int         upgradeChance;
  private UserData.ItemData itemInfoRef;  // Reference to item data.

  public void initialize(UserData.ItemData itemData, ItemPopup popupRefIn) {

    popupRef = popupRefIn;
    itemInfoRef = itemData;
    gameObject.SetActive(true);

    itemImage.sprite = popupRefIn.itemImageDisplay.sprite;
    itemName.text = popupRefIn.itemNameDisplay.text;

    for (int ctr = 0; ctr < upgradeTier.Length; ctr++) {
      if (itemData.upgradeCount > ctr) {
        // Alpha is forced to 1 so each tier is opaque whatever alpha the color was given.
        upgradeAchievedColor.a = 1.0f;
        upgradeTier[ctr].color = upgradeAchievedColor;
      } else {
        notAchievedColor.a = 1.0f;
        upgradeTier[ctr].color = notAchievedColor;
      }
    }

    // Update the stat display
    for (int ctr = 0; ctr < popupRefIn.statDisplay.Length; ctr++) {
      // Mirrors each popup stat line's visibility and text, so this window needs at least as many
      // stat entries as the popup.
      if (popupRefIn.statDisplay[ctr].gameObject.activeSelf) {
        statDisplay[ctr].gameObject.SetActive(true);
        statDisplay[ctr].text = popupRefIn.statDisplay[ctr].text;
      } else {
        statDisplay[ctr].gameObject.SetActive(false);
      }
    }

    chargingBar.fillAmount = 0.0f;

    // At 15 or more upgrades the window shows Maxed, and upgradeCost and upgradeChance keep
    // whatever values they held before.
    if (itemData.upgradeCount > 14) {
      upgradeCostText.text = "Maxed";
      upgradeButton.interactable = false;
    } else {
      upgradeCost = get_upgrade_cost(itemData);
      upgradeChance = get_upgrade_chance(itemData);

      upgradeCostText.text = upgradeCost.ToString();
      upgradeChanceText.text = upgradeChance.ToString() + "%";

      upgradeButton.interactable = (UserData.currency.curResourceCount >=
        (upgradeCost));
    }
  }

  private int get_upgrade_cost(UserData.ItemData data) {
    // For upgradeCount 2 and rarity 3, the cost is 2^2 + 6^2 + 9 × 22 = 4 + 36 + 198 = 238.
    return ((int)(Mathf.Pow(data.upgradeCount, data.itemRarity / 1.5f) +
      Mathf.Pow(data.itemRarity * 2, 2) +
      (Mathf.Pow(data.itemRarity , 2) *
      (data.upgradeCount + 20))));
  }

  private int get_upgrade_chance(UserData.ItemData data) {
    // Each stored failure adds one point, so a base of 40 with 3 stacks gives 43.
    return (successRates[data.upgradeCount] +
      (UserData.itemFailStacks * 1));
  }

  private void update_item(UserData.ItemData itemData) {
    itemData.upgradeCount++;
  }

  public void upgrade_attempt() {

    // Safety check in case of cheating
    if (itemInfoRef.itemRarity == 5 && itemInfoRef.upgradeCount == 15) {
      return;
    }

    // Subtract the cost of upgrade.
    UserData.add_resource(UserData.ResourceType.CURRENCY, -upgradeCost);

    upgradeButton.interactable = false;

    // Unity's integer Range excludes its maximum, so the roll is 1 to 99 and a chance of 99 or
    // more always succeeds.
    int randNum = Random.Range(1, 100);

    // Stops any charge or uncharge still running before a new attempt starts one.
    StopAllCoroutines();

    if (randNum <= upgradeChance) {
      StartCoroutine(charge_bar(true));
    } else {
      // On failure the shake fires at once, before the bar animation plays.
      GetComponent<ScreenShakeTrigger>().enabled = true;
      GetComponent<ScreenShakeTrigger>().activate_shake();

      StartCoroutine(charge_bar(false));
    }
  }

  private void upgrade_success() {
    popupRef.upgrade_item_trigger();
  }

  private IEnumerator charge_bar(bool upgradeResult) {

    chargingBar.fillAmount = 0.0f;

    float timer = 0.0f;
    float timerEnd = 3.0f;
    // On success the failure time of 10 s is above the 3 s run, so the bar fills fully; on failure
    // it stops somewhere between 1 and 2.5 s.
    float failTimer = 10.0f;

    // Choose random value between 1s and 2.5s for fail for interesting
    // animation.
    if (!upgradeResult) {
      failTimer = Random.Range(1.0f, 2.5f);
    }

    chargingUpSound.Play();

    while (timer < timerEnd) {
      timer += Time.deltaTime;

      chargingBar.fillAmount = Mathf.Lerp(0.0f, 1.0f, timer / timerEnd);

      // On failure the stack grows, the unwind coroutine takes over, and the loop exits; the
      // success block is skipped, but the save below still runs.
      if (timer >= failTimer) {
        ++UserData.itemFailStacks;

        // Start coroutine which will uncharge the bar.
        StartCoroutine(uncharge_bar());
        break;
      }

      yield return null;
    }

    // Success case
    // NOTE: Fail animation play is handled in the uncharge coroutine.
    if (upgradeResult) {
      UserData.itemFailStacks = 0;

      chargingBar.fillAmount = 1.0f;

      // Success particles spawn at the item image's x and y position with a z of -15.
      GameObject particles = Instantiate(particleSuccess);
      particles.transform.position = new Vector3(
        itemImage.transform.position.x,
        itemImage.transform.position.y,
        -15.0f);

      successSound.Play();

      upgrade_success();
    }

    // Save player data after either outcome.
    AmazonCognitoServices.SavePlayerData(true);

    yield return null;
  }

  private IEnumerator uncharge_bar() {
    float timer = 0.0f;
    float timerEnd = 2.0f;
    // The unwind starts from wherever the charge stopped and reaches zero over 2 s.
    float startingProgress = chargingBar.fillAmount;

    chargingUpSound.Stop();
    failureSound.Play();

    while (timer < timerEnd) {

      timer += Time.deltaTime;

      chargingBar.fillAmount = Mathf.Lerp(startingProgress, 0.0f,
        timer / timerEnd);

      yield return null;
    }

    // Snaps the bar to zero, since the last lerp step may not land exactly on it.
    chargingBar.fillAmount = 0.0f;

    // Reinitialize item popup.
    popupRef.reinitialize_popup();

    yield return null;
  }

  /// <summary>
  /// Refreshing every frame makes the currency deduction show up as soon as it happens.
  /// </summary>
  private void Update() {

    playerCurrency.text = UserData.currency.curResourceCount.ToString();
  }
}
