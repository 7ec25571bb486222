/*
 * Exposes Android image sharing through a static instance that is set in Start, so CurInstance is
 * null until then.
 */
using UnityEngine;

public class PELTATOR_SocialSystem : MonoBehaviour
{
    public static PELTATOR_SocialSystem CurInstance { get { return curInstance; } }

    private static PELTATOR_SocialSystem curInstance;

    public void ShareImageDefault(string caption, string message, Texture2D sendTex)
    {
        AndroidSocialGate.StartShareIntent(caption, message, sendTex, string.Empty);
    }

   
    void Start()
    {
        curInstance = this;
    }
}
