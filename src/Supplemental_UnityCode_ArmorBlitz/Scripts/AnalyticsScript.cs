using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using mixpanel;

//The game's analytics: events and player properties go to Mixpanel, screens and exceptions to Unity Analytics
//(the original sent those to Google Analytics, "GA"). Nothing is sent for developer builds or black-listed accounts.
public class AnalyticsScript : MonoBehaviour
{
    public static AnalyticsScript CurrentInstance;

    void Awake()
    {
        CurrentInstance = this;
    }

    bool sending_allowed()
    {
        return !AmazonCognitoServices.developerBuild && !AmazonCognitoServices.check_black_list();
    }

    public void EventTracking(string eventName, Value properties)
    {
        if (sending_allowed())
        {
            Mixpanel.Track(eventName, properties);
        }
    }

    public void GASendExceptionData(string description, Value properties)
    {
        Debug.Log("Exception reported: " + description + " " + properties);
        if (sending_allowed())
        {
            Analytics.CustomEvent("exception", new Dictionary<string, object> { { "description", description }, { "data", properties.ToString() } });
        }
    }

    public void GASendExceptionData(string description)
    {
        GASendExceptionData(description, new Value());
    }

    public void GALogCurrentScreen(string screenName)
    {
        if (sending_allowed())
        {
            Analytics.CustomEvent("screen_visit", new Dictionary<string, object> { { "screen_name", screenName } });
        }
    }

    public void SetPlayerIntProperty(string propertyName, int value)
    {
        if (sending_allowed())
        {
            Value property = new Value();
            property[propertyName] = value.ToString();
            Mixpanel.People.Set(property);
        }
    }
}
