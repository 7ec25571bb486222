/*
 * Stores an integer depth set in the inspector; it has no behaviour.
 */
using UnityEngine;

public class RelativeDepth : MonoBehaviour {
    public int relativeDepthSet;

}
