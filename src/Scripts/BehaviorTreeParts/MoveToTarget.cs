using UnityEngine;

[System.Serializable]
public class MoveToTarget : BehaviorNode
{
    /// <summary>
    /// Counts as facing only at exactly zero degrees. Until then the character turns and does not
    /// move.
    /// </summary>
    bool rotate_to_target()
    {
        if(Mathf.Abs(Vector3.Angle(baseCharacter.transform.forward, baseCharacter.targetLockedOn.transform.position - baseCharacter.transform.position)) == 0)
            return true;
        Vector3 targetDir = baseCharacter.targetLockedOn.transform.position - baseCharacter.transform.position;
        Quaternion rot = Quaternion.LookRotation(targetDir.normalized);
        baseCharacter.transform.rotation = Quaternion.Slerp(baseCharacter.transform.rotation, rot, baseCharacter.combatData.turnSpeed * Mathf.Deg2Rad * Time.time);
        return false;
    }

    public override bool run_behavior_node()
    {
        //Once you see them, start to move.
        baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("moveloop", WrapMode.Loop, 0);


        // No target ends the node, though "moveloop" was already started this tick.
        if(baseCharacter.targetLockedOn == null)
            return true;

        //Check if facing towards target, if not, turn to them.
        if(rotate_to_target())
        {
            //Get the distance and compare if closer than the range.
            float distance = (baseCharacter.targetLockedOn.transform.position - baseCharacter.transform.position).magnitude;
            
            //If closer, stop and move on.
            if(distance < baseCharacter.combatData.range)
            {
                return true;
            }
            // Translate is local, so this moves along the facing. E.g. moveSpeed 5 at 0.02s moves
            // 0.1 units.
            baseCharacter.transform.Translate(Vector3.forward * Time.deltaTime*baseCharacter.combatData.moveSpeed);
        }
        return false;
    }
}
