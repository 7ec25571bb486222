/*
 * At start, shows or hides the first child according to a flag that all instances share.
 */
using UnityEngine;

public class ResourceDisplayController : MonoBehaviour
{
    public static bool resourceDisplayControl = false;

    void Start()
    {
        transform.GetChild(0).gameObject.SetActive(resourceDisplayControl);
    }

}
