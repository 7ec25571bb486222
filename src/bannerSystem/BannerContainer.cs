using UnityEngine;
using System.Collections.Generic;

// The downloaded banner bundle's object "BannerObj": the banner images BannerDisplay shows.
public class BannerContainer : MonoBehaviour
{
    /// <summary>
    /// Set on the bundled prefab; Unity deserializes an unassigned list as empty.
    /// </summary>
    public List<Sprite> bannerImgList;
}
