/*
 * Writes CombatBaseScript.battleTimer into the attached TextMeshPro text each frame, as minutes
 * and two-digit seconds.
 */
using UnityEngine;

public class CombatTimerDisplay : MonoBehaviour 
{
    private TMPro.TextMeshProUGUI textMesh;

	// Use this for initialization
	void Start () 
    {
        textMesh = GetComponent<TMPro.TextMeshProUGUI>();
	}

    // Update is called once per frame
    void Update()
    {
        // Seconds past the whole minute; example: 125.7 gives 125 - 2 * 60 = 5, shown as "2:05".
        int second = (int)(CombatBaseScript.battleTimer) - ((int)(CombatBaseScript.battleTimer / 60) * 60);

        if (second / 10 > 0)
        {
            textMesh.text = ((int)(CombatBaseScript.battleTimer / 60)).ToString() + ":" + second;
        }
        else
        {
            textMesh.text = ((int)(CombatBaseScript.battleTimer / 60)).ToString() + ":0" + second;
        }
    }
}
