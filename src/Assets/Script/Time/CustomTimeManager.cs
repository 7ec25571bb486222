/*
 * Keeps a clock aligned to a reference time, such as one returned by a server. InitializeTimer
 * stores how far the device's UTC clock is from a given time, and GetUTCTime removes that offset
 * from the current UTC time. ParseISO1806Time turns a timestamp string into a DateTime. Start
 * publishes the instance as CurInstance.
 */
using System;
using UnityEngine;

public class CustomTimeManager : MonoBehaviour
{
    private static CustomTimeManager curInstance;

    private static TimeSpan timeOffset;

    public static CustomTimeManager CurInstance
    {
        get { return curInstance; }
    }

    public static DateTime ParseISO1806Time(string s)
    {
        try
        {
            Debug.Log("Server return time: " + s);

            // Splitting on '-', ':' and 'T' yields year, month, day, hour, minute and second, in
            // that order. A suffix left on the seconds, such as a zone letter, makes
            // Convert.ToInt32 throw.
            string[] split = s.Split(new char[] { '-', ':', 'T'});

            DateTime convertedTime = new DateTime(Convert.ToInt32(split[0]), Convert.ToInt32(split[1]), 
                                                        Convert.ToInt32(split[2]), Convert.ToInt32(split[3]),
                                                        Convert.ToInt32(split[4]), Convert.ToInt32(split[5]));

            Debug.Log(convertedTime);
            return convertedTime;
            
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            // Any parse failure is logged and falls back to the device's current UTC time.
            return DateTime.UtcNow;
        }
    }

    void InitManager()
    {

    }

    public void InitializeTimer(DateTime timeInput)
    {
        // Example: if the device clock is 30 seconds ahead of timeInput, the offset is 30 seconds
        // and GetUTCTime returns UtcNow minus 30 seconds.
        timeOffset = (DateTime.UtcNow - timeInput);
    }

    public DateTime GetUTCTime()
    {
        return DateTime.UtcNow - timeOffset;
    }

	// Use this for initialization
	void Start ()
    {
        curInstance = this;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
