using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// While the mouse is held, an AI-owned unit within this character's range under the pointer
/// becomes the candidate. Releasing hands it to the attack node.
/// </summary>
public class SelectTargetTrigger :  MonoBehaviour
{
    public GameObject selectionCirclePrefab;
    public GameObject targetCirclePrefab;
    private GameObject selectionCircle;
    private GameObject targetCircle;
    private GameObject arrowPointer;
    private CharacterBaseBehavior characterBehavior;
    private CharacterBaseBehavior enemySelectedCharacter;

    /// <summary>
    /// Circles are created once; later calls only show them again.
    /// </summary>
    public void initialize_selection_circle()
    {
        if(selectionCircle == null)
        {
            characterBehavior = this.gameObject.GetComponent<CharacterBaseBehavior>();
            //Grab circle/ Attempt to materialize
            selectionCircle = Instantiate(selectionCirclePrefab);
            // Multiplies the prefab scale by range, e.g. range 5 gives 5 times the prefab size.
            selectionCircle.transform.localScale *= characterBehavior.combatData.range;

            // Selection circle follows the character. The target circle stays unparented and is
            // moved by hand.
            selectionCircle.transform.parent = characterBehavior.transform;
            selectionCircle.transform.localPosition = Vector3.zero;

            targetCircle = Instantiate(targetCirclePrefab);
        }

        selectionCircle.SetActive(true);
        targetCircle.SetActive(false);
    }

    public void run_selection_circle()
    {
        //Drag. Check UI and General Selection of Circle
        if(Input.GetMouseButton(0))
        {
            //Create Ray from Camera to check where you are clicking.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            //Raycast the damn thing to see if you can find a target.
            if(Physics.Raycast(ray, out hit))
            {
                 //See if it is an enemy
                 CharacterBaseBehavior enemyBehaviour = hit.collider.gameObject.GetComponent<CharacterBaseBehavior>();
                 //See if enemy is an actual character and is within range.
                 if(enemyBehaviour != null && enemyBehaviour.playerOwner == (int)GameData.playerType.AI
                 && GameData.get_actual_dis(enemyBehaviour.gameObject, this.gameObject) <= characterBehavior.combatData.range)
                 {
                     enemySelectedCharacter = enemyBehaviour;
                     targetCircle.SetActive(true);  
                     // Placed once per held frame, so it does not follow the enemy after the
                     // pointer leaves.
                     targetCircle.transform.position = enemyBehaviour.transform.position;

                 }
                 else
                 {
                    targetCircle.SetActive(false);
                    enemySelectedCharacter = null; 
                 }      
            }
            else
            {
                targetCircle.SetActive(false);
                 enemySelectedCharacter = null; 
            }
        }
    }

    public void release_selection_circle()
    {
        selectionCircle.SetActive(false);  
        targetCircle.SetActive(false);
        //Attempt to assign a target
        if(enemySelectedCharacter != null)
        {
            // Only a candidate still valid on the last held frame is assigned.
            characterBehavior.attackNode.assign_new_target(enemySelectedCharacter);
        }
        // Cleared so the next drag starts with no target.
        enemySelectedCharacter = null;
    }
}
