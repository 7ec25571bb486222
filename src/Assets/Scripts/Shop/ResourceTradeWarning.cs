/*
 * Shows both sides of a pending trade, with the received resource in res1 and the paid one in
 * res2.
 */
using UnityEngine;

public class ResourceTradeWarning : MonoBehaviour
{

    public ResourceTypeDisplay res1;
    public ResourceTypeDisplay res2;

    public void Init(UserData.ResourceType from, int fromAmt, UserData.ResourceType to, int toAmt)
    {
        res1.display_resource(to, toAmt);
        res2.display_resource(from, fromAmt);
    }
}
