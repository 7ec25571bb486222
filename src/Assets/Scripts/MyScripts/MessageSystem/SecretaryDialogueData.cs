using UnityEngine;
using System.Collections.Generic;

// A unit's spoken lines (its UnitData dialogue text), one per line as "TAG|text" (tags such as TAP, ANNOYED, #INTRO);
// a tag with several lines gives one of them at random.
public class SecretaryDialogueData : MonoBehaviour
{
    private Dictionary<string, List<string>> dialogueLines = new Dictionary<string, List<string>>();
    private bool textLoaded;

    public bool TextLoaded
    {
        get { return textLoaded; }
    }

    public void parse_dialogue_message(TextAsset dialogueText)
    {
        flush_dialogue();
        foreach (string line in dialogueText.text.Split('\n', '\r'))
        {
            int split = line.IndexOf('|');
            if (split <= 0)
            {
                continue;
            }
            string tag = line.Substring(0, split).Trim();
            if (!dialogueLines.ContainsKey(tag))
            {
                dialogueLines[tag] = new List<string>();
            }
            dialogueLines[tag].Add(line.Substring(split + 1).Trim());
        }
        textLoaded = true;
    }

    public string get_dialogue_text(string tag)
    {
        List<string> lines;
        if (!dialogueLines.TryGetValue(tag, out lines))
        {
            return string.Empty;
        }
        return lines[Random.Range(0, lines.Count)];
    }

    public void flush_dialogue()
    {
        dialogueLines.Clear();
        textLoaded = false;
    }
}
