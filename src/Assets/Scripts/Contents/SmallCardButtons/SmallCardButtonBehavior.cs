/*
 * Routes a small card's press to one of three sibling components, picked by the type code stored
 * when the button is set up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmallCardButtonBehavior : MonoBehaviour {

  private int                         buttonType;

  public void initialize_button_behavior(int input) {
    buttonType = input;
  }

  public void button_press_action() {
    // Type 0 runs SmallCardAction, 1 calls RecycleCard.select_card and 2 runs ScoutingCardAction;
    // any other value does nothing.
    if (buttonType == 0) {
      GetComponent<SmallCardAction>().run_button_actions();
    } else if (buttonType == 1) {
      GetComponent<RecycleCard>().select_card();
    } else if (buttonType == 2) {
      GetComponent<ScoutingCardAction>().run_button_action();
    }
  }
}
