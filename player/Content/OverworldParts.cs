// Small builders the overworld's content (Overworld*.cs) makes its objects with: a child object, UI parts with
// blank art, and buttons whose clicks call the game's methods as the scene's persistent calls do.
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

    public static Sprite[] sprites(string name, int count)
    {
        var s = new Sprite[count];
        for (int i = 0; i < count; i++) s[i] = Sprite.CreateBlank(name + i);
        return s;
    }

    // A button whose click calls target's method (with the argument, if one is given)
    public static Button button(string name, Transform parent, Object target = null, string method = null, object argument = null)
    {
        var b = child(name, parent).AddComponent<Button>();
        b.gameObject.AddComponent<Image>();
        if (target != null) listen(b, target, method, argument);
        return b;
    }

    public static Button listen(Button b, Object target, string method, object argument = null)
    {
        if (argument != null) b.onClick.AddPersistentListener(target, method, argument);
        else b.onClick.AddPersistentListener(target, method);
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
