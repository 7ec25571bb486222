/*
 * initialize_button ties the button to the player's general, and initialize_empty_button unties
 * it, which stops Update early. Update works as a two-state loop on aiming: first a press on this
 * button while the ability is ready starts the preview, then every frame aims it at the ground
 * under the pointer until release. While aiming, PlayerLogic's playerDropProcessActive flag is
 * held true.
 */
using UnityEngine;
using UnityEngine.UI;

//A button of the player general's ability in slot abilitySlot: shows its icon and cooldown; pressed when ready, then
//released on the ground, it uses the ability aimed there (a non-aimed ability is used wherever it is released).
public class GeneralAbilityUse : MonoBehaviour
{
    public int abilitySlot;
    public Image abilityIcon;
    public Image cooldownImage;

    private PlayerLogic playerLogic;
    private BaseGeneral general;
    private bool aiming;

    public void initialize_button(PlayerLogic playerLogicIn)
    {
        playerLogic = playerLogicIn;
        general = playerLogic.generalUnit;
        // The icon is only replaced for aim-activated abilities; any other ability keeps the icon
        // already set on the image.
        AimActivationAbility ability = general.get_general_ability(abilitySlot) as AimActivationAbility;
        if (ability != null && abilityIcon != null)
        {
            abilityIcon.sprite = ability.abilityIcon;
        }
    }

    public void initialize_empty_button()
    {
        playerLogic = null;
        general = null;
        if (abilityIcon != null)
        {
            abilityIcon.sprite = null;
        }
    }

    private bool pointer_on_button()
    {
        Vector3 pos = playerLogic.uiCam.ScreenToWorldPoint(Input.mousePosition);
        // A zero-length 2D ray on the UI layer from the UI camera works as a point test, and the
        // press counts only when the collider found is this button's own object.
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 0, 1 << LayerMask.NameToLayer("UI"));
        return hit.collider != null && hit.collider.gameObject == gameObject;
    }

    void Update()
    {
        if (general == null || general.get_general_ability(abilitySlot) == null)
        {
            return;
        }
        BaseAbility ability = general.get_general_ability(abilitySlot);
        if (cooldownImage != null)
        {
            // Covered part of the icon: a ready ability shows 0, otherwise 1 minus the ratio, so a
            // ratio of 0.25 leaves it 0.75 covered.
            cooldownImage.fillAmount = general.general_ability_ready(abilitySlot) ? 0f : 1f - ability.get_cooldown_ratio();
        }
        // While paused the cooldown display still updates but input is ignored, and an aim already
        // in progress is kept.
        if (UserData.gamePaused)
        {
            return;
        }

        if (!aiming)
        {
            if (Input.GetMouseButtonDown(0) && general.general_ability_ready(abilitySlot) && pointer_on_button())
            {
                aiming = true;
                //Holds off the camera and the cards while aiming.
                playerLogic.playerDropProcessActive = true;
                ability.activate_preinit_phase(new BaseAbility.PreactivationData { position = general.transform.position });
            }
            return;
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        bool onGround = Physics.Raycast(ray, out hit, 1000f, 1 << LayerMask.NameToLayer("Ground"));
        // When the pointer is not over ground, the preview falls back to the general's own
        // position.
        Vector3 aimPos = onGround ? hit.point : general.transform.position;
        ability.preinit_phase(new BaseAbility.PreactivationData { position = aimPos });

        if (Input.GetMouseButtonUp(0))
        {
            aiming = false;
            // Aiming ends on release whether or not the ability is used.
            playerLogic.playerDropProcessActive = false;
            // An aimed ability released off the ground is cancelled; the tutorial message is only
            // sent when use_general_ability reports success.
            if ((onGround || !(ability is AimActivationAbility)) && general.use_general_ability(abilitySlot, aimPos))
            {
                if (UserData.tutorialActive)
                {
                    GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "LIEUTENANT_ABILITY_USED");
                }
            }
        }
    }
}
