/*
 * Keeps a settings screen's toggle buttons in step with the stored settings and passes user
 * choices on to SettingsManager.curManager. Each switch_ method forwards the choice to the
 * manager, then calls its matching set_ method to redraw the toggles. OnEnable reads the current
 * values from SettingsManager and WCFServerConnection, so the screen matches them each time it is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsDisplay : MonoBehaviour {

    public UICustom_Toggle[] graphicToggleBtn;
    public UICustom_Toggle[] sfxBtn;
    public UICustom_Toggle[] bgmBtn;
    public UICustom_Toggle[] pushBtn;

    public Text userIDDisplay;

    public void switch_graphic_level(int input)
    {
        // Every level sets full screen at three quarters of the stored original size, with a 40 Hz
        // refresh rate; for example 1920x1080 becomes 1440x810, since the cast drops fractions.
        Screen.SetResolution((int)(SettingsManager.originalWidth * .75f), (int)(SettingsManager.originalHeight * .75f), true, 40);
        QualitySettings.SetQualityLevel(input);
        SettingsManager.curManager.SwitchUserGraphics(input);

        set_quality_btn(input);
    }

    public void set_quality_btn(int curOpt)
    {
        Debug.Log("Current graphics option: " + curOpt);
        // For inputs 0 to 2 exactly one toggle is on; any other value turns all three off.
        graphicToggleBtn[0].set_toggle_switch(curOpt == 0);
        graphicToggleBtn[1].set_toggle_switch(curOpt == 1);
        graphicToggleBtn[2].set_toggle_switch(curOpt == 2);
    }

    public void switch_sfx_opt(bool input)
    {
        SettingsManager.curManager.SwitchSFXSettings(input);

        set_sfx_btn(input);
    }

    public void set_sfx_btn(bool curOpt)
    {
        // Index 0 shows the on state and index 1 the off state, so the pair always disagree.
        sfxBtn[0].set_toggle_switch(curOpt);
        sfxBtn[1].set_toggle_switch(!curOpt);
    }

    public void switch_bgm_opt(bool input)
    {
        SettingsManager.curManager.SwitchBGMSettings(input);

        set_bgm_btn(input);
    }

    public void set_bgm_btn(bool curOpt)
    {
        bgmBtn[0].set_toggle_switch(curOpt);
        bgmBtn[1].set_toggle_switch(!curOpt);
    }

    public void switch_push_opt(bool input)
    {
        SettingsManager.curManager.SwitchPushSettings(input);
        set_push_btn(input);
    }

    public void set_push_btn(bool curOpt)
    {
        pushBtn[0].set_toggle_switch(curOpt);
        pushBtn[1].set_toggle_switch(!curOpt);
    }

    public void initialize_setting_display()
    {
        set_quality_btn(SettingsManager.graphicsLevel);
        set_bgm_btn(SettingsManager.bgmOn);
        set_sfx_btn(SettingsManager.sfxOn);
        set_push_btn(WCFServerConnection.SETTINGS_GetPushNotificationOpt());
        userIDDisplay.text = "UserID: " + UserData.userEmail;
    }

    private void OnEnable()
    {
        initialize_setting_display();
    }

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
