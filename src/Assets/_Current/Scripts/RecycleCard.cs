/*
 * Toggles a card's selection for recycling and shows selectedIndicator while it is selected. It
 * adds or removes the card's entry in the parent RecycleWindow. initialize_recycle_card must run
 * before select_card, which calls into parentWindow.
 */
using UnityEngine;

public class RecycleCard : MonoBehaviour
{
    CardManageWindow.CardStorageEntry cardData;
    RecycleWindow parentWindow;

    bool cardSelected = false;

    public GameObject selectedIndicator;

    public void initialize_recycle_card(CardManageWindow.CardStorageEntry cardInput, RecycleWindow recycleInputWindow)
    {
        cardData = cardInput;
        parentWindow = recycleInputWindow;
    }

    public void select_card()
    {
        // Each click flips the state, so a second click undoes the first.
        cardSelected = !cardSelected;
        selectedIndicator.SetActive(cardSelected);

        if (cardSelected)
        {
            parentWindow.add_unit_to_sell(cardData);
        }
        else
        {
            parentWindow.remove_unit_to_sell(cardData);
        }


    }

}
