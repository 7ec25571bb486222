using UnityEngine;

public class SmallCardButtonFunction : MonoBehaviour {
  // Runs the card's button actions.
  public virtual void run_button_actions() {

  }
}
