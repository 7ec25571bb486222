/*
 * Shows a window of announcements at most once per UTC day unless the player opts out. On Start it
 * compares today's date with the date stored in a file under the persistent data path. If they
 * differ, a coroutine walks the "announcement" array of the static jsonFile and downloads each
 * entry's image one after another. Each successful download becomes an entry under the grid, and
 * then the window opens and map movement stops. Closing the window turns map movement back on and,
 * when the checkbox flag is set, stores today's date so the window stays hidden until the UTC day
 * changes.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.IO;

public class AnnouncementSystem : MonoBehaviour {

    /// <summary>
    /// Set true when the window is closed, or in Start when it is skipped for today.
    /// </summary>
    public bool windowClosed = false;
    public GameObject grid;
    public GameObject announcementEntry;
    public PopupHandler announcementsWindow;
    public bool doNotShowAgain;
    public MapMovementControl mapControl;

    private string cloudfrontURL = ServerURLSetting.map_url("http://announcements.cdn.example/");
    public static JSONNode jsonFile;
    private string fileName;

    public void toggle_checkbox() {
        doNotShowAgain = !doNotShowAgain;
    }

    public void activate_announcements() {
        announcementsWindow.ActivateObject();
        mapControl.enabled = false;
    }

    public void deactivate_announcements() {
        windowClosed = true;
        if (doNotShowAgain) {
            DontShowAgain();
        }
        announcementsWindow.DeactivateObject();
        mapControl.enabled = true;
    }

    IEnumerator parse_announcement_json() { 

        int counter = 0;
        // Walks the array by index and stops at the first entry whose imageID is null or empty, so
        // with three entries the loop ends when counter reaches 3.
        while (!string.IsNullOrEmpty(jsonFile["announcement"][counter]["imageID"])) {
            string imageID = jsonFile["announcement"][counter]["imageID"].Value;
            string url = jsonFile["announcement"][counter]["url"].Value;

            //Download image


            Texture imageDownloadedRef;

            WWW downloader = new WWW(cloudfrontURL + imageID);
            // Yields one frame at a time until the download finishes, so images load strictly in
            // sequence.
            while (!downloader.isDone) {
                yield return null;
            }

            if (string.IsNullOrEmpty(downloader.error)) {
                imageDownloadedRef = downloader.texture;
                //Create instance of announcement prefab for each announcement
                GameObject announcementEntryObj = Instantiate(announcementEntry);
                announcementEntryObj.GetComponent<AnnouncementEntry>().Init(imageDownloadedRef, url);
                announcementEntryObj.transform.SetParent(grid.transform);
                // SetParent keeps world scale by default, so local scale is reset to 1 to undo any
                // scaling that reparenting under the grid adds.
                announcementEntryObj.transform.localScale = new Vector3(1f,1f,1f);
            } else {
                // A failed image is logged and skipped; counter still advances, so the rest of the
                // list loads.
                Debug.LogError(downloader.error + " while downloading " + cloudfrontURL + imageID);
            }


            counter++;
        }

        // Runs after the loop even if no entry was created, so the window can open empty.
        activate_announcements();
    }

    //True = show announcements
    //False = don't show
    bool CheckShowStatus() {

        if (!File.Exists(fileName)) return true;
        // Convert.ToInt32 throws if the file holds text that is not a number.
        int date = System.Convert.ToInt32(File.ReadAllText(fileName));
        // Any stored value other than today's number shows the window, so a stored earlier day
        // shows it again.
        return (date != Today());
        
    }

    void DontShowAgain() {
        // Written only from deactivate_announcements when doNotShowAgain is true.
        File.WriteAllText(fileName, Today().ToString());
    }

    //Today's date as the number kept in the file: yyyyMMdd
    static int Today() {
        // Uses UTC, so the stored day turns over at UTC midnight, not at local midnight.
        return System.Convert.ToInt32(DateTime.UtcNow.ToString("yyyyMMdd"));
    }

    void Start() {

        //Set up file reader
        fileName = Application.persistentDataPath + "/AnnouncementShow.txt";

        if (CheckShowStatus()) {
            ServerStatus serverStatus = new ServerStatus();
            StartCoroutine(parse_announcement_json());
        } else {
            // Skipping the window still marks it closed, the same state as after the player closes
            // it.
            windowClosed = true;
        }
    }
}
