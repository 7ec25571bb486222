// Small builders the overworld scene and its content (OverworldScene, Navigation, SessionWindows, Overworld*.cs) make
// their objects with: a child object (keeping its world position), UI parts with blank art, and buttons whose clicks
// call the game's methods as the scene's persistent calls do (Ui.on).
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class OverworldParts
{
    public static GameObject child(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    public static T part<T>(string name, Transform parent) where T : Component { return child(name, parent).AddComponent<T>(); }

    public static Image image(string name, Transform parent)
    {
        var img = part<Image>(name, parent);
        img.sprite = Sprite.CreateBlank(name);
        return img;
    }

    public static TextMeshProUGUI label(string name, Transform parent) { return part<TextMeshProUGUI>(name, parent); }

    // A button whose click calls target's method (with the argument, if one is given)
    public static Button button(string name, Transform parent, Object target = null, string method = null, object argument = null)
    {
        var b = child(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (target != null) Ui.on(b, target, method, argument);
        return b;
    }

    // A window's fade (PopupHandler with its CanvasGroup)
    public static PopupHandler fader(GameObject g, float time)
    {
        var p = g.AddComponent<PopupHandler>();
        p.fadeTime = time;
        return p;
    }

    public static TransformSlider slider(GameObject g)
    {
        var s = g.AddComponent<TransformSlider>();
        s.slideDuration = 0.2f;
        return s;
    }
}
