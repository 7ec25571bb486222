/*
 * Declares a MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

public class MapCanvasControl : MonoBehaviour {

	

}
