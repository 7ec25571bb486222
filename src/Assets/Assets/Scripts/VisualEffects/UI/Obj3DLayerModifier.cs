/*
 * Sets this renderer's sorting order once, on start.
 */
using UnityEngine;

public class Obj3DLayerModifier : MonoBehaviour {
    public int targetLayer;

    // Use this for initialization
    void Start () {
        gameObject.GetComponent<Renderer>().sortingOrder = targetLayer;
    }
}
