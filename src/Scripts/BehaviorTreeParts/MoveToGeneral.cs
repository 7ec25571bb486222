/*
 * Moves a character toward its general unit on each tick. It first turns to face the general's
 * position and, while turning, still steps forward unless already within combat range. It returns
 * true only once it both faces the general and is within range.
 */
using UnityEngine;

[System.Serializable]
public class MoveToGeneral : BehaviorNode
{
    public override void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        base.install_node(inBaseCharacter);
    }

    public override void initialize_node()
    {
        base.initialize_node();
    }

    bool rotate_to_target(Vector3 generalPos)
    {
        // This is the angle in degrees between the character's facing and the direction to the
        // target. Anything up to one degree counts as facing and makes the method return true.
        float angle = Mathf.Abs(Vector3.Angle(baseCharacter.transform.forward, generalPos - baseCharacter.transform.position));
        if (angle > 1)
        {
            Vector3 targetDir = generalPos - baseCharacter.transform.position;
            Quaternion rot = Quaternion.LookRotation(targetDir.normalized);
            var step = (baseCharacter.combatData.turnSpeed * Time.deltaTime);
            // The slerp fraction is the turn allowed this frame divided by the remaining angle.
            // For example, turnSpeed 90 and deltaTime 0.02 give a step of 1.8, so at 45 degrees t
            // is 0.04 and the body turns about 1.8 degrees. Capping t at 1 lands exactly on the
            // target.
            var t = 1 * step / angle;
            if (t > 1)
                t = 1;
            baseCharacter.transform.rotation = Quaternion.Slerp(baseCharacter.transform.rotation, rot, t);
            return false;
        }
        else
            return true;
    }

    public override bool run_behavior_node()
    {
        //Check if facing towards target, if not, turn to them.
        if(rotate_to_target(baseCharacter.generalUnit.transform.position))
        {
            //Once you see them, start to move.
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("moveloop", WrapMode.Loop, 0);

            //Get the distance and compare if closer than the range.
            float distance = GameData.get_actual_dis(baseCharacter.gameObject, baseCharacter.generalUnit.gameObject);
            
            //If closer, stop and move on.
            if(distance < baseCharacter.combatData.range)
            {
                // This is the only path that returns true, letting the tree move on.
                return true;
            }

            // Translate works in local space, so forward now heads straight at the general.
            baseCharacter.transform.Translate(Vector3.forward * baseCharacter.combatData.moveSpeed * Time.deltaTime);
        }
        else
        {
            float distance = GameData.get_actual_dis(baseCharacter.gameObject, baseCharacter.generalUnit.gameObject);
            if(distance < baseCharacter.combatData.range)
            {
                // The character is in range but not yet facing the general, so it holds still and
                // keeps turning on later calls.
                return false;
            }
            baseCharacter.transform.Translate(Vector3.forward * baseCharacter.combatData.moveSpeed * Time.deltaTime);
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("moveloop", WrapMode.Loop, 0);
        }
        return false;
    }
}
