/*
 * Fills an announcement row with its image and the link its redirector opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnouncementEntry : MonoBehaviour {

    public RawImage imageRef;
    public URLRedirector url;

    public void Init(Texture imageIn, string urlIn) {
        imageRef.texture = imageIn;
        url.urlLink = urlIn;
    }
}
