/*
 * Loads saved user options when this object starts.
 */
using UnityEngine;

public class UserDataInitializer : MonoBehaviour {
    void Start()
    {
        UserData.load_user_option();
    }
}
