using SimpleJSON;
using mixpanel;

#if UNITY_ANDROID
using Facebook.Unity;
#endif

using UnityEngine;

public class DeckRestoreServer : MonoBehaviour {

    public void restore_deck()
    {
    }
}
