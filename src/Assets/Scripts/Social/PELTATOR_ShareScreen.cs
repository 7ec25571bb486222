/*
 * Captures the screen as a PNG, loads it into a new texture and passes it with the caption and
 * message to the social system's default image share.
 */
using UnityEngine;
using System.IO;


public class PELTATOR_ShareScreen : MonoBehaviour
{

    public string caption;
    public string message;

    bool screenCapActive = false;

    public void TakeScreenCap()
    {
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        byte[] bytes = screenShot.EncodeToPNG();
        // The capture texture is freed once encoded; LoadImage then resizes the 1×1 texture to the
        // decoded image's size.
        Destroy(screenShot);
        Texture2D texture= new Texture2D(1, 1);
        texture.LoadImage(bytes);

        PELTATOR_SocialSystem.CurInstance.ShareImageDefault(caption, message, texture);
        // The shared texture is destroyed as soon as ShareImageDefault returns.
        Destroy(texture);
    }

    private void ScreenShotCaptureSuccessCB()
    {
        // Does nothing until the saved screen_share.png exists in persistent data; then it shares
        // that file and clears the capture flag.
        if (File.Exists(Application.persistentDataPath + "/screen_share.png"))
        {
            Texture2D sharingImage = new Texture2D(1, 1);
            sharingImage.LoadImage(File.ReadAllBytes(Application.persistentDataPath + "/screen_share.png"));
            PELTATOR_SocialSystem.CurInstance.ShareImageDefault(caption, message, sharingImage);
            screenCapActive = false;
        }
    }

    void Update()
    {

    }
}
