/*
 * Moves in world space. The start point is fixed when the move begins, but target.position is read
 * every frame, so a moving target is followed.
 */
using UnityEngine;
using System.Collections;

// Moves objectToMove from where it is to the target's position over moveDuration.
public class UIObjMoveToTarget : MonoBehaviour {
    public GameObject objectToMove;
    public Transform target;
    public float moveDuration = 0.3f;

    public void start_movement_effect() {
        stop_coroutine();
        StartCoroutine(movement_effect());
    }

    public void stop_coroutine() {
        // Calling this alone halts a move midway and leaves the object where it stopped.
        StopAllCoroutines();
    }

    IEnumerator movement_effect() {
        Vector3 from = objectToMove.transform.position;
        float t = 0.0f;
        while (true) {
            objectToMove.transform.position = Vector3.Lerp(from, target.position, t);
            if (t >= 1.0f) {
                yield break;
            }
            yield return null;
            // Zero or less jumps straight to the target.
            t += moveDuration > 0 ? Time.deltaTime / moveDuration : 1.0f;
        }
    }
}
