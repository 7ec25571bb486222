/*
 * A component with only an empty Start method; it does nothing.
 */
using UnityEngine;

public class ScreenInitializer : MonoBehaviour {
    void Start() {
    }
}
