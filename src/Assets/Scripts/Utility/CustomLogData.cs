using System;
using System.Collections.Generic;
using UnityEngine;

//The game's own short log of notable steps (the latest kept for error reports), also printed.
public static class CustomLogData
{
    public static int maxLogCount = 100;
    public static List<string> logList = new List<string>();

    public static void add_new_log(string msg)
    {
        string entry = DateTime.UtcNow.ToString("HH:mm:ss") + " " + msg;
        Debug.Log(entry);
        logList.Add(entry);
        if (logList.Count > maxLogCount)
        {
            logList.RemoveAt(0);
        }
    }
}
