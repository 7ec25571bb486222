using System;
using UnityEngine;
using TMPro;

// Shows a remaining time as hh:mm:ss (00:00:00 once it has run out).
public class TimeSpanDisplay : MonoBehaviour {
    public TextMeshProUGUI timeDisplay;

    public void update_time(TimeSpan timeLeft) {
        if (timeLeft < TimeSpan.Zero) {
            timeLeft = TimeSpan.Zero;
        }
        timeDisplay.text = string.Format("{0:00}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
    }

    public void timer_display_switch(bool show) {
        timeDisplay.gameObject.SetActive(show);
    }
}
