/*
 * Drives the daily login calendar from a server reply. Initialize reads resultMsg.progress to
 * animate the slots and reads resultMsg.itemReward to build the day's reward. The reward is
 * delivered as a mail message. The static Instance is only set once Start runs, so it is null
 * before then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class GDLoginCalendarManager : MonoBehaviour
{
    private static GDLoginCalendarManager instance;
    public GDLoginCalendarSlot[] loginSlot;

    public static GDLoginCalendarManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// For prog = 3, slots 0 and 1 are cleared with a 0.1 second pause after each. Slot 2 gets the
    /// most-recent particle without a pause, and every later slot is reset to uncleared. With prog
    /// = 0, every slot is reset at once.
    /// </summary>
    private IEnumerator DisplaySlots(int prog)
    {
        int ctr = 0;

        while(ctr < loginSlot.Length)
        {
            if(ctr == prog - 1)
            {
                loginSlot[ctr].SetClearMostRecent();
            }
            else if(ctr < prog)
            {
                loginSlot[ctr].SetClearFlag(true);
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                loginSlot[ctr].SetClearFlag(false);
            }

            ++ctr;
        }
    }

    public void Initialize(JSONNode data)
    {
        int progress = data["resultMsg"]["progress"].AsInt;

        StartCoroutine(DisplaySlots(progress));

        // The quantity comes from get_quantity_value, which may roll a random number. Two calls
        // with the same data can therefore mail different amounts.
        MailBoxData newMail = new MailBoxData()
        {
            msgTitle = "Daily Login Reward",
            msgContent = "Continue logging in to receive more rewards!",
            expDate = new DateTime(9999, 1, 1),
            itemContent = data["resultMsg"]["itemReward"]["itemID"].Value,
            itemType = data["resultMsg"]["itemReward"]["itemType"].AsInt,
            itemQuantity = get_quantity_value(data).ToString()
        };

        MailBox.receive_mail(newMail, true);
        Debug.Log(data.ToString());
    }
    /// <summary>
    /// Reward types 0 and 3 roll between minValue and maxValue. Every other type uses minValue as
    /// is.
    /// </summary>
    private int get_quantity_value(JSONNode data)
    {
        int retVal = 1;

        int type = data["resultMsg"]["itemReward"]["itemType"].AsInt;

        if (type == 0 || type == 3)
        {
            int minVal = data["resultMsg"]["itemReward"]["minValue"].AsInt;
            int maxVal = data["resultMsg"]["itemReward"]["maxValue"].AsInt;

            if (minVal != maxVal)
            {
                // Random.Range with int arguments excludes its upper bound, so the +1 makes
                // maxValue reachable. For example, min 2 and max 5 yields 2 to 5.
                retVal = UnityEngine.Random.Range(minVal, maxVal + 1);
            }
            else
            {
                retVal = maxVal;
            }
        }
        else
        {
            retVal = data["resultMsg"]["itemReward"]["minValue"].AsInt;
        }

        return retVal;
    }

    private void Start()
    {
        // Instance is null until this runs.
        instance = this;
    }
}
