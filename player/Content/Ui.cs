// Building helpers for the screens' objects (the army, card, shop, scouting and research screens; the overworld's and
// the battle HUD's builders take their sprites, bars and click calls from here too): plain objects, texts, images and
// buttons whose clicks call a method as the editor's onClick would; art blank.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Ui
{
    public static GameObject obj(string name, GameObject parent, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g;
    }

    public static TextMeshProUGUI tmp(string name, GameObject parent, string text = "")
    {
        var t = obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Text text(string name, GameObject parent) { return obj(name, parent).AddComponent<Text>(); }

    public static Image image(string name, GameObject parent) { return obj(name, parent).AddComponent<Image>(); }

    public static Image[] images(string name, GameObject parent, int count, bool active = true)
    {
        return Enumerable.Range(0, count).Select(i => { var img = image(name + i, parent); img.gameObject.SetActive(active); return img; }).ToArray();
    }

    public static TextMeshProUGUI[] tmps(string name, GameObject parent, int count)
    {
        return Enumerable.Range(0, count).Select(i => tmp(name + i, parent)).ToArray();
    }

    public static Sprite[] sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => Sprite.CreateBlank(name + i)).ToArray();
    }

    // A button (on its own object) whose click calls target's method, with the argument if one is given
    public static Button button(string name, GameObject parent, Object target, string method, object argument = null)
    {
        GameObject g = obj(name, parent);
        g.AddComponent<Image>();
        return on(g.AddComponent<Button>(), target, method, argument);
    }

    // One more call for the button's click
    public static Button on(Button b, Object target, string method, object argument = null)
    {
        if (argument != null) b.onClick.AddPersistentListener(target, method, argument);
        else b.onClick.AddPersistentListener(target, method);
        return b;
    }

    // A button with a text label under it
    public static Button labelled(string name, GameObject parent, string label, Object target, string method, object argument = null)
    {
        Button b = button(name, parent, target, method, argument);
        tmp("Label", b.gameObject, label);
        return b;
    }

    // A window, hidden, with a close button
    public static GameObject window(string name, GameObject parent)
    {
        GameObject w = obj(name, parent, false);
        button("CloseButton", w, w, "SetActive", false);
        return w;
    }

    // A popup that TargetScaleModifier opens and closes, hidden
    public static GameObject popup(string name, GameObject parent)
    {
        GameObject p = obj(name, parent, false);
        var scale = p.AddComponent<TargetScaleModifier>();
        button("CloseButton", p, scale, "toggle_popup");
        return p;
    }

    public static TimeSpanDisplay timer(string name, GameObject parent)
    {
        var t = obj(name, parent).AddComponent<TimeSpanDisplay>();
        t.timeDisplay = t.gameObject.AddComponent<TextMeshProUGUI>();
        return t;
    }

    public static CustomBarModifier bar(string name, GameObject parent)
    {
        var b = obj(name, parent).AddComponent<CustomBarModifier>();
        b.barImage = b.gameObject.AddComponent<Image>();
        return b;
    }

    public static AudioSource sound(GameObject on, string clip)
    {
        var a = on.AddComponent<AudioSource>();
        a.clip = AudioClip.CreateBlank(clip, 0.5f);
        return a;
    }

    // A short-lived effect prefab (particles, blank)
    public static GameObject effect(string name) { return Units.timed(name, 0.5f); }
}
