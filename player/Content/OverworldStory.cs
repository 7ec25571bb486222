// The overworld's story and secretary. register(): the game's Resources folder (texts shipped in src/Assets/Resources:
// the story dialogues "Dialogue/<name>", the secretary's lines) and each story event's prefab (DialogueEventData: its
// dialogue, characters and backgrounds) in its bundle, as DialogueSystem loads it. build(): the dialogue screen
// (DialogueSystem: typewriter text, two portraits, background; a touch advances) started by OVDialogueListener when
// a story is posted (OVDialogueTrigger), and the secretary (SecretaryDialogueSystem: bubbles that show and fade,
// SecretaryToggle slides her in).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using static OverworldParts;

public static class OverworldStory
{
    public static DialogueSystem dialogue;
    public static SecretaryDialogueSystem secretary;

    // Event ID (its bundle is the ID in lower case), chapter, characters (ID, name, slot), backgrounds
    static readonly object[][] events =
    {
        new object[] { "STORY1_1", 1, new[] { "PATTON|Gen. Patton|0", "AIDE|Lt. Hayes|1" }, new[] { "BG_HQ", "BG_RIVER" } },
    };

    public static void register()
    {
        string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Assets", "Resources");
        if (!Resources.folders.Contains(folder)) Resources.folders.Add(folder);
        foreach (var e in events)
        {
            AssetBundle.Register(((string)e[0]).ToLower(), Engine.BuildAsset(() =>
            {
                var data = new GameObject((string)e[0]).AddComponent<DialogueEventData>();
                data.dialogueNameList = new List<string> { (string)e[0] };
                data.charList = new List<DialogueEventData.CharacterData>();
                foreach (var c in (string[])e[2])
                {
                    string[] f = c.Split('|');
                    data.charList.Add(new DialogueEventData.CharacterData { charID = f[0], charName = new List<string> { f[1] }, charImage = Sprite.CreateBlank(f[0]), preferSlot = int.Parse(f[2]) });
                }
                var bgs = (string[])e[3];
                data.eventBGData = new DialogueEventData.BackgroundData[bgs.Length];
                for (int i = 0; i < bgs.Length; i++) data.eventBGData[i] = new DialogueEventData.BackgroundData { backgroundID = bgs[i], backgroundSprite = Sprite.CreateBlank(bgs[i]) };
                return data.gameObject;
            }));
        }
    }

    public static void build(Transform overworld, Transform canvas, GameObject core)
    {
        core.AddComponent<DialogueDictionary>();
        build_dialogue(canvas);
        part<OVDialogueListener>("DialogueListener", overworld).dialogueSystem = dialogue;
        build_secretary(overworld, core.GetComponent<UnitDictionary>());
    }

    static void build_dialogue(Transform canvas)
    {
        dialogue = child("DialogueScreen", canvas, false).AddComponent<DialogueSystem>();
        Transform t = dialogue.transform;
        dialogue.gameObject.AddComponent<EventCharacterID>();
        dialogue.imageIDList = new List<DialogueSystem.ImageList>();
        dialogue.timeDelay = 0.03f;
        dialogue.emptyPortrait = Sprite.CreateBlank("EmptyPortrait");
        dialogue.backLayer = image("BackLayer", t);
        dialogue.bgImageDisplay = part<Image>("Background", t);
        fader(dialogue.bgImageDisplay.gameObject, 0.3f);
        dialogue.charDisplayData1 = image("Portrait1", t);
        dialogue.charDisplayData2 = image("Portrait2", t);
        slider(dialogue.charDisplayData1.gameObject);
        slider(dialogue.charDisplayData2.gameObject);
        dialogue.duelCharacterSystem = dialogue.gameObject.AddComponent<DuelCharDialogueSystem>();
        dialogue.duelCharacterSystem.characterSlots = new[] { dialogue.charDisplayData1, dialogue.charDisplayData2 };
        dialogue.textBox = image("TextBox", t).gameObject;
        slider(dialogue.textBox);
        dialogue.nameDisplay = label("Name", dialogue.textBox.transform);
        dialogue.textDisplay = label("Text", dialogue.textBox.transform);
        button("TouchArea", t, dialogue, "touch_detected");
    }

    // The secretary's panel shows when her toggle first slides her in; a tap on her adds a bubble. Her messages are in a
    // box of their own under her (SecretaryDialogueSystem moves its own object as they come and go).
    static void build_secretary(Transform overworld, UnitDictionary units)
    {
        var toggle = part<SecretaryToggle>("SecretaryToggle", overworld);
        var onScreen = child("SecretaryOnScreen", overworld).transform;
        var offScreen = child("SecretaryOffScreen", overworld).transform;
        offScreen.position = new Vector3(-800, 0, 0);
        var panel = child("Secretary", overworld, false);
        secretary = child("MessageBox", panel.transform).AddComponent<SecretaryDialogueSystem>();
        Transform t = secretary.transform;
        secretary.dialogueData = secretary.gameObject.AddComponent<SecretaryDialogueData>();
        secretary.unitDictionary = units;
        secretary.onScreenPos = onScreen;
        secretary.offScreenPos = offScreen;
        secretary.secretaryPortrait = image("Portrait", panel.transform);
        Ui.on(secretary.secretaryPortrait.gameObject.AddComponent<Button>(), secretary, "touch_detected");
        secretary.dialogueTextDisplay = part<Text>("DialogueText", t);
        secretary.bubbleImg = new[] { image("Bubble", t), image("BubbleTip", t) };
        foreach (var b in secretary.bubbleImg) { b.enabled = false; b.color = new Color(1, 1, 1, 0); }
        secretary.topBubbleObj = secretary.bubbleImg[1].transform;
        secretary.textBoxHolder = child("Messages", t).transform;
        secretary.textGenPos = child("MessageStart", t).transform;
        secretary.fadeDuration = 0.3f;
        secretary.textBoxPrefab = Engine.BuildAsset(() =>
        {
            var msg = new GameObject("Message");
            msg.AddComponent<Text>();
            msg.AddComponent<SecretaryTextMessage>().displayDuration = 3f;
            return msg;
        });

        panel.transform.position = offScreen.position;     // her parts with her
        toggle.slideInEffect = part<UIObjMoveToTarget>("SlideIn", toggle.transform);
        toggle.slideInEffect.objectToMove = panel;
        toggle.slideInEffect.target = onScreen;
        toggle.slideOutEffect = part<UIObjMoveToTarget>("SlideOut", toggle.transform);
        toggle.slideOutEffect.objectToMove = panel;
        toggle.slideOutEffect.target = offScreen;
        toggle.slideInImage = Sprite.CreateBlank("SecretaryIn");
        toggle.slideOutImage = Sprite.CreateBlank("SecretaryOut");
        var b2 = button("ToggleButton", toggle.transform, panel, "SetActive", true);
        toggle.buttonImageToggle = b2.GetComponent<Image>();
        Ui.on(b2, toggle, "enable_toggle");
    }
}
