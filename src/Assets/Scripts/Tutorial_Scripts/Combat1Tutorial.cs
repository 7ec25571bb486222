using UnityEngine;

//First battle: once the hand is drawn, explains resource points (the battle waits), then a tap hands over
//to TutorialSystem's drag and drop step.
public class Combat1Tutorial : MonoBehaviour
{
    public GameObject rpTutorialWindow;
    private bool rpTutorialActive;

    public void start_combat1_rp_tutorial()
    {
        rpTutorialActive = true;
        UserData.gamePaused = true;
        if (rpTutorialWindow != null)
        {
            rpTutorialWindow.SetActive(true);
        }
    }

    void Update()
    {
        if (rpTutorialActive && Input.GetMouseButtonUp(0))
        {
            rpTutorialActive = false;
            UserData.gamePaused = false;
            if (rpTutorialWindow != null)
            {
                rpTutorialWindow.SetActive(false);
            }
            GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "DRAG_DROP_TUTORIAL");
        }
    }
}
