using UnityEngine;
using System.Collections.Generic;
using System;

#if UNITY_PURCHASING
    using UnityEngine.Purchasing;

    #if UNITY_PURCHASING_COMPOSITE
        using UnityEngine.Purchasing.Security;
    #endif
#endif

using UnityEngine.Analytics;

public class ArmorBlitzAnalytics : MonoBehaviour
{

    ///STATICS FIELD
    static private ArmorBlitzAnalytics currentInstance;
    public static ArmorBlitzAnalytics CurrentInstance;

    ///Analytics Methods
    private static void send_analytics_event(string eventName, Dictionary<string, object> analyticsData)
    {
        if (Application.platform != RuntimePlatform.WindowsEditor && !AmazonCognitoServices.developerBuild && !AmazonCognitoServices.check_black_list())
        {
            Debug.Log("Analytics sent!");
            Analytics.CustomEvent(eventName, analyticsData);
        }
    }

    public static void send_custom_event_analytics(string eventName, string event_id, string eventDat)
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData[event_id] = eventDat;

        send_analytics_event(eventName, analyticsData);
    }

    public static void send_custom_event_analytics(string eventName, string event_id, int eventDat)
    {
        Dictionary<string, object> analyticsData = new Dictionary<string, object>();

        analyticsData[event_id] = eventDat;

        send_analytics_event(eventName, analyticsData);
    }

    public static void send_clear_progress_analytics(string battleID)
    {
        try
        {
            Dictionary<string, object> analyticsData = new Dictionary<string, object>();


            analyticsData["battle_name"] = battleID;
            Debug.Log("Error at " + battleID);
            send_analytics_event("BattleProgressZone" + battleID[0], analyticsData);
        }
        catch(Exception exc)
        {
            Debug.LogError(exc);
        }
    }

    public static void send_battle_clear_analytics(string battleID, bool win)
    {
        try
        {
            Dictionary<string, object> analyticsData = new Dictionary<string, object>();

            analyticsData["total_battle"] = battleID;

            if (win)
            {
                analyticsData["battle_win"] = battleID;
            }
            else
            {
                analyticsData["battle_lost"] = battleID;
            }

            send_analytics_event("BattleCount", analyticsData);
        }
        catch (Exception exc)
        {
            Debug.LogError(exc);
        }
    }

    public static void send_purchase_analytics(string productID, decimal price, string currency, string receipt, string signature)
    {
        Analytics.Transaction(
            productID,
            price,
            currency,
            receipt,
            signature);
    }

    private void Start()
    {
        currentInstance = this;
        CurrentInstance = this;
    }
}
