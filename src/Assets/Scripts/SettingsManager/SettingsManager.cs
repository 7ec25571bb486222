using UnityEngine;

//The player's device settings (graphics level, sound effects, music, push notifications), kept in PlayerPrefs.
public class SettingsManager : MonoBehaviour
{
    public static SettingsManager curManager;
    public static float originalWidth;      //screen size before any change of resolution
    public static float originalHeight;
    public static int graphicsLevel = 2;
    public static bool bgmOn = true;
    public static bool sfxOn = true;

    public AudioSource bgmAudio;            //the music, stopped while music is off

    void Awake()
    {
        curManager = this;
        if (originalWidth == 0)
        {
            originalWidth = Screen.width;
            originalHeight = Screen.height;
        }

        graphicsLevel = PlayerPrefs.GetInt("GraphicsLevel", QualitySettings.GetQualityLevel());
        sfxOn = PlayerPrefs.GetInt("SFXOn", 1) == 1;
        bgmOn = PlayerPrefs.GetInt("BGMOn", 1) == 1;
        QualitySettings.SetQualityLevel(graphicsLevel);
    }

    void Start()
    {
        SwitchBGMSettings(bgmOn);   //the music as set
    }

    public void SwitchUserGraphics(int level)
    {
        graphicsLevel = level;
        PlayerPrefs.SetInt("GraphicsLevel", level);
        PlayerPrefs.Save();
    }

    public void SwitchSFXSettings(bool on)
    {
        sfxOn = on;
        PlayerPrefs.SetInt("SFXOn", on ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void SwitchBGMSettings(bool on)
    {
        bgmOn = on;
        PlayerPrefs.SetInt("BGMOn", on ? 1 : 0);
        PlayerPrefs.Save();

        if (bgmAudio != null)
        {
            if (on) { bgmAudio.Play(); } else { bgmAudio.Stop(); }
        }
    }

    //Kept by the server, which sends the pushes
    public void SwitchPushSettings(bool on)
    {
        WCFServerConnection.SETTINGS_UpdatePushNotificationOpt(on);
    }
}
