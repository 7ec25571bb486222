/*
 * Shows queued achievement banners one at a time. Any code can enqueue one through the static
 * create_popup or CreatePopup, because the queue is static and shared by all instances. Update
 * dequeues the next entry only when no banner is showing. Each banner slides from its start
 * position to newPositionObject's position over slideDuration, holds 2.5 seconds, slides back, and
 * after a short pause clears currentlyDisplaying so the next one can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class AchievementPopup : MonoBehaviour
{
    public Image displayIcon;
    public TextMeshProUGUI displayTitle;
    public TextMeshProUGUI displayDesc;
    public GameObject bannerCanvas;
    private bool currentlyDisplaying;
    private Vector3 originalPosition;
    private Vector3 newPosition;
    public GameObject newPositionObject;
    public float slideDuration;
    public static Queue<Popup> popupQueue = new Queue<Popup>();
    public struct Popup
    {
        public Sprite icon;
        public string title;
        public string desc;
    }

    // Use this for initialization
    void Start()
    {
        // Both positions are captured once here, so moving the banner or the target later does not
        // change the slide path.
        originalPosition = bannerCanvas.transform.position;
        newPosition = newPositionObject.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (popupQueue.Count > 0 && currentlyDisplaying == false)
        {
            Debug.Log("Showing popup");
            show_popup();
        }
    }
    public static void create_popup(Sprite icon , string title , string desc)
    {
        Popup newPopup = new Popup();
        newPopup.icon = icon;
        newPopup.title = "Mission Complete: " + title;
        newPopup.desc = desc;
        popupQueue.Enqueue(newPopup);
    }
    // The reply of a logged daily achievement: a popup when that log completed it.
    public static void CreatePopup(SimpleJSON.JSONNode logReply)
    {
        if (logReply["success"].AsBool && logReply["justCompleted"].AsBool)
        {
            // The reply carries no icon, so a fallback icon from IconDictionary is used instead.
            create_popup(IconDictionary.CurInstance.GetIcon("achievement_fallback"), logReply["title"], logReply["description"]);
        }
    }
    private void assign_display_data()
    {
        Popup printPopup = popupQueue.Dequeue();
        displayIcon.sprite = printPopup.icon;
        displayTitle.text = printPopup.title;
        displayDesc.text = printPopup.desc;
    }
    private void show_popup()
    {
        currentlyDisplaying = true;
        assign_display_data();
        // slide down the icon then slide it back up
        StartCoroutine(slide_down());
    }
    IEnumerator slide_down()
    {
        float t = 0;

        while (t < 1)
        {
            // Progress scales with timeScale, so the banner stops while timeScale is 0. With
            // slideDuration 0.5 and timeScale 1, each second adds 2 to t, so the slide takes half
            // a second. Lerp clamps t once it passes 1.
            t += Time.deltaTime * (Time.timeScale / slideDuration);
            bannerCanvas.transform.position = Vector3.Lerp(originalPosition, newPosition, t);
            yield return 0;
        }
        yield return new WaitForSeconds(2.5f);
        // Started as a new coroutine rather than awaited, so slide_down ends here while slide_up
        // carries on.
        StartCoroutine(slide_up());
    }
    IEnumerator slide_up()
    {
        float t = 0;

        while (t < 1)
        {
            t += Time.deltaTime * (Time.timeScale / slideDuration);
            bannerCanvas.transform.position = Vector3.Lerp(newPosition , originalPosition , t);
            yield return 0;
        }
        yield return new WaitForSeconds(0.1f);
        currentlyDisplaying = false;
    }
}
