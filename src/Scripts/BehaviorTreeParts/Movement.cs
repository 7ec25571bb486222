/*
 * Keeps a character walking along the heading it had when the node was installed. Whenever its
 * rotation differs from that heading, it turns back toward it at turn speed. It never reports
 * completion.
 */
using UnityEngine;

[System.Serializable]
public class Movement : BehaviorNode
{
    private CharacterBaseBehavior target;
    private Quaternion spawnPtDirection;

    public override void install_node(CharacterBaseBehavior inBaseCharacter)
    {
        base.install_node(inBaseCharacter);
        // The heading is captured once at install, and every later run steers back to it.
        spawnPtDirection = charController.transform.rotation;
    }

    public override bool run_behavior_node()
    {
        // Unity's quaternion equality is approximate, so this branch can run while a tiny offset
        // remains.
        if(baseCharacter.transform.rotation == spawnPtDirection)
        {
            // Animation speed is current over initial move speed, so 3 over 2 gives 1.5, and a
            // modifier of 2 doubles it to 3. A zero modifier leaves the ratio unchanged.
            float speedDiv = baseCharacter.combatData.moveSpeed/baseCharacter.combatData.initMoveSpeed;
            if(baseCharacter.combatData.moveAnimationSpdMod != 0)
                speedDiv *= baseCharacter.combatData.moveAnimationSpdMod;
            baseCharacter.GetComponent<CharacterAnimator>().change_move_speed(speedDiv);

            //just to fix rotation :(
            baseCharacter.transform.rotation = spawnPtDirection;
            baseCharacter.transform.Translate(Vector3.forward * baseCharacter.combatData.moveSpeed * Time.deltaTime);
            baseCharacter.GetComponent<CharacterAnimator>().play_animation_clip("moveloop", WrapMode.Loop, 0);
        }
        else
            baseCharacter.transform.rotation = Quaternion.RotateTowards(charController.transform.rotation, spawnPtDirection, baseCharacter.combatData.turnSpeed * Time.deltaTime);
        
        // Always returns false, so the node keeps running.
        return false;
    }

}
