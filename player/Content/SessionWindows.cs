// The overworld's session windows (art blank): the options window (SettingsDisplay toggles for graphics, sound
// effects, music and pushes, the detail toggle, reset player data, log out, exit), opened by the overworld menu's
// settings button, and the name creation window a new player sees (UserNameCreationWindow).
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

/// <summary>
/// Both builders put their window under the given canvas through OverworldParts' child and button
/// helpers and return its root object, which OverworldScene keeps and later hands to
/// OVLoadingSequence.
/// </summary>
public static class SessionWindows
{
    /// <summary>
    /// This hooks the overworld menu's settings button, so Navigation.build must already have run,
    /// as it does earlier in OverworldScene.build.
    /// </summary>
    public static GameObject build_options_window(Transform canvas)
    {
        var window = child("OptionsWindow", canvas);
        var display = window.AddComponent<SettingsDisplay>();
        // Index i of graphicToggleBtn sends level i, so the third button is named
        // switch_graphic_level_2 and calls switch_graphic_level(2).
        display.graphicToggleBtn = new[] { toggle(window, display, "switch_graphic_level", 0), toggle(window, display, "switch_graphic_level", 1), toggle(window, display, "switch_graphic_level", 2) };
        // Each pair is on first and off second; the boxed bool is both the click argument and the
        // name suffix, giving switch_sfx_opt_True and switch_sfx_opt_False.
        display.sfxBtn = new[] { toggle(window, display, "switch_sfx_opt", true), toggle(window, display, "switch_sfx_opt", false) };
        display.bgmBtn = new[] { toggle(window, display, "switch_bgm_opt", true), toggle(window, display, "switch_bgm_opt", false) };
        display.pushBtn = new[] { toggle(window, display, "switch_push_opt", true), toggle(window, display, "switch_push_opt", false) };
        display.userIDDisplay = child("UserID", window.transform).AddComponent<Text>();

        var detail = child("DetailButton", window.transform);
        detail.AddComponent<SwitchDetailStateButton>();
        child("Label", detail.transform).AddComponent<TextMeshProUGUI>();
        // SettingsWindow and PlayerLogoutScript are added to the window object itself, and their
        // buttons target those components.
        button("ResetButton", window.transform, window.AddComponent<SettingsWindow>(), "reset_player_data");
        button("LogoutButton", window.transform, window.AddComponent<PlayerLogoutScript>(), "log_out_player");
        child("ExitButton", window.transform).AddComponent<ExitButton>();
        // The GameObject is the click target, so Close calls window.SetActive(false), and the
        // settings button below reopens it with SetActive(true).
        button("CloseButton", window.transform, window, "SetActive", false);

        Navigation.menu.settingsButton.GetComponent<Button>().onClick.AddPersistentListener(window, "SetActive", true);
        return window;
    }

    public static GameObject build_name_creation_window(Transform canvas)
    {
        var window = child("UserNameCreationWindow", canvas);
        window.SetActive(false);
        var creation = window.AddComponent<UserNameCreationWindow>();
        creation.bgImageDisplay = window.AddComponent<Image>();
        creation.usFlag = Sprite.CreateBlank("flag_usa");
        creation.gbFlag = Sprite.CreateBlank("flag_uk");
        creation.ussrFlag = Sprite.CreateBlank("flag_ussr");
        creation.generalPortraitDisplay = child("GeneralPortrait", window.transform).AddComponent<Image>();
        // This reads OverworldScene.core, so build_core must run first, as it does in
        // OverworldScene.build.
        creation.genDictionary = OverworldScene.core.GetComponent<GeneralDictionary>();
        creation.inputField = child("NameInput", window.transform).AddComponent<InputField>();
        // A single Text serves as both the InputField's text component and inputTextBox.
        creation.inputField.textComponent = creation.inputTextBox = child("Text", creation.inputField.transform).AddComponent<Text>();
        creation.errorDisplay = child("ErrorDisplay", window.transform);
        creation.errorDisplay.SetActive(false);
        creation.errorText = child("ErrorText", creation.errorDisplay.transform).AddComponent<Text>();
        button("ConfirmButton", window.transform, creation, "confirm_character_creation");
        return window;
    }

    // An option button showing whether it is the chosen one; its click calls the SettingsDisplay method with the value
    static UICustom_Toggle toggle(GameObject window, SettingsDisplay display, string method, object value)
    {
        // The object name joins method and value (for example switch_push_opt_False), and a click
        // passes value to display's method; value is an object so that both ints and bools fit.
        Button b = button(method + "_" + value, window.transform, display, method, value);
        var t = b.gameObject.AddComponent<UICustom_Toggle>();
        t.toggleImage = b.GetComponent<Image>();
        t.onSprite = Sprite.CreateBlank("toggle_on");
        t.offSprite = Sprite.CreateBlank("toggle_off");
        return t;
    }
}
