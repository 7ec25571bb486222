/*
 * update_unit_position sets a target and starts motion. Update then moves the card straight toward
 * it at moveSpeed units per second until it snaps into place, and the static disableAnimation
 * freezes every card at once.
 */
using UnityEngine;

//Moves a hand card to the slot it was given (UIUnitIconController); cards stay put while one is being dragged.
public class UIUnitIconAnimation : MonoBehaviour
{
    public static bool disableAnimation;
    public float moveSpeed = 20f;

    private Vector3 targetPosition;
    private bool hasTarget;
    /// <summary>
    /// Starts true, so a card stays where it is until it is given its first target.
    /// </summary>
    private bool positionSet = true;

    public bool PositionSet
    {
        get { return positionSet; }
    }

    public void update_unit_position(Vector3 newPosition)
    {
        targetPosition = newPosition;
        hasTarget = true;
        positionSet = false;
    }

    public void activate_motion()
    {
        // Only restarts toward the last target, and does nothing when no target has been given
        // yet.
        if (hasTarget)
        {
            positionSet = false;
        }
    }

    void Update()
    {
        if (disableAnimation || positionSet)
        {
            return;
        }
        Vector3 toTarget = targetPosition - transform.position;
        float step = moveSpeed * Time.deltaTime;
        // Snapping when within one step avoids overshooting; at speed 20 and 0.05 s per frame the
        // step is 1, so a card 0.8 away lands exactly.
        if (toTarget.magnitude <= step)
        {
            transform.position = targetPosition;
            positionSet = true;
        }
        else
        {
            transform.position += toTarget.normalized * step;
        }
    }
}
