/*
 * On install it starts a coroutine on the character that runs once per frame. While the
 * character's target queue holds fewer than three entries, it steps a local counter through
 * targetListHolder.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SearchBehavior : BehaviorNode
{
    private int range;
    private bool checkingEnemy;
    public override void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        base.install_node(inBaseCharacter);
        baseCharacter.StartCoroutine(check_enemy());
    }

    IEnumerator check_enemy()
    {
        while(true)
        {
            if(baseCharacter.targetQueue.Count < 3)
            {
                int ctr = 0;
                while(ctr < baseCharacter.targetListHolder.Count)
                {
                    ctr++;
                }
            }
            yield return null;
        }
    }
}
