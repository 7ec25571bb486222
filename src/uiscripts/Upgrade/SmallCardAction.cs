/*
 * Handles a card click: with an upgrade screen set it toggles the card's upgrade selection, else
 * it opens the collection popup for its deck and card.
 */
using UnityEngine;

public class SmallCardAction : MonoBehaviour {
    public UpgradeScreen upgradeHandler;
    public CollectionScreenInitialize collectionHandler;
    /// <summary>
    /// Selection state; flips only when add or remove reports success.
    /// </summary>
    bool active = false;

    public void run_button_actions() {
        // Upgrade handler takes priority; with neither handler set, clicks do nothing.
        if (upgradeHandler != null) {
            if (!active) {
                if (upgradeHandler.add_cards_to_upgrade(GetComponent<SmallCardDisplay>().cardCtr)) {
                    active = true;
                    gameObject.GetComponent<SmallCardDisplay>().selectedIcon.SetActive(active);
                }
            }
            else {
                if (upgradeHandler.remove_cards_from_upgrade(GetComponent<SmallCardDisplay>().cardCtr)) {
                    active = false;
                    gameObject.GetComponent<SmallCardDisplay>().selectedIcon.SetActive(active);
                }
            }
        }
        else if (collectionHandler != null) {
            collectionHandler.show_popup(GetComponent<SmallCardDisplay>().deckCtr, GetComponent<SmallCardDisplay>().cardCtr);
        }
    }
}
