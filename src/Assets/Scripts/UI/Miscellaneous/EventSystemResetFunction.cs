/*
 * An empty MonoBehaviour with no fields or methods, adding no behavior.
 */
using UnityEngine;

public class EventSystemResetFunction : MonoBehaviour 
{
}
