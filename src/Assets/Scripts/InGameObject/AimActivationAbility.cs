using UnityEngine;

//An ability aimed at a point on the ground (the general's abilities): the pre-init phases carry the aim.
public class AimActivationAbility : BaseAbility
{
    public Sprite abilityIcon;
    private Vector3 aimPosition;
    private bool aimSet;

    public override void activate_preinit_phase(PreactivationData customData)
    {
        aimPosition = customData.position;
        aimSet = false;
    }

    public override void preinit_phase(PreactivationData customData)
    {
        aimPosition = customData.position;
    }

    public override void end_preinit_phase(PreactivationData customData)
    {
        aimPosition = customData.position;
        aimSet = true;
    }

    public override void initialize_ability()
    {
        //Used without aiming (AI): aim at the locked target, or straight ahead at range.
        if (!aimSet)
        {
            if (baseChar.targetLockedOn != null)
                aimPosition = baseChar.targetLockedOn.transform.position;
            else
                aimPosition = baseChar.transform.position + baseChar.transform.forward * baseChar.combatData.range;
        }
        aimSet = false;

        PointGroundAttack[] groundAttacks = GetComponents<PointGroundAttack>();
        for (int i = 0; i < groundAttacks.Length; i++)
        {
            groundAttacks[i].custom_initialization(aimPosition);
        }
        base.initialize_ability();
    }
}
