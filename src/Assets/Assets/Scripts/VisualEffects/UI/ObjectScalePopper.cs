using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Pops an object: its scale grows from baseScale to baseScale * popScale and back over the duration.
// A new pop on an object still popping restarts from the first pop's base scale.
public class ObjectScalePopper : MonoBehaviour {
    public float popScale = 1.2f;
    public float popDuration = 0.3f;

    Dictionary<GameObject, Coroutine> popping = new Dictionary<GameObject, Coroutine>();
    Dictionary<GameObject, Vector3> popBase = new Dictionary<GameObject, Vector3>();

    // Pops this object from its current scale
    public void start_pop() {
        start_pop(gameObject, transform.localScale, popScale, popDuration);
    }

    public void start_pop(GameObject target, Vector3 baseScale, float popScaleIn, float duration) {
        Coroutine running;
        if (popping.TryGetValue(target, out running)) {
            StopCoroutine(running);
            baseScale = popBase[target];
        }
        popBase[target] = baseScale;
        popping[target] = StartCoroutine(pop_effect(target, baseScale, popScaleIn, duration));
    }

    IEnumerator pop_effect(GameObject target, Vector3 baseScale, float popScaleIn, float duration) {
        float t = 0.0f;
        while (t < 1.0f && target != null) {
            target.transform.localScale = baseScale * (1.0f + (popScaleIn - 1.0f) * Mathf.Sin(Mathf.PI * t));
            yield return null;
            t += duration > 0 ? Time.deltaTime / duration : 1.0f;
        }
        if (target != null) {
            target.transform.localScale = baseScale;
        }
        popping.Remove(target);
        popBase.Remove(target);
    }
}
