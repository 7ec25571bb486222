using UnityEngine;

// The collection screen: fills its tank pages when opened; a tapped card (SmallCardAction) opens its popup.
public class CollectionScreenInitialize : MonoBehaviour
{
    public TankPageDisplay tankPages;
    public EquipPopupWindow cardPopup;
    public SceneObjectSwapperAccScript sceneSwapper;

    void OnEnable()
    {
        tankPages.initialize_tank_page(set_card_action);
        UIScreenSwapper.loadingComplete = true;
    }

    void set_card_action(GameObject card)
    {
        card.GetComponent<SmallCardAction>().collectionHandler = this;
    }

    // The card's popup; its upgrade button comes back to the collection (previous screen 0).
    public void show_popup(int deckCtr, int cardCtr)
    {
        UserData.TankSaveData tankData = deckCtr >= 0 ? UserData.generals[deckCtr].equippedSaveData[cardCtr] : UserData.tankList[cardCtr];
        cardPopup.gameObject.SetActive(true);
        cardPopup.initialize_pop_up(tankData, cardCtr, deckCtr, 0, sceneSwapper);
    }
}
