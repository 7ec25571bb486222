using UnityEngine;
using System.Collections.Generic;

// The story dialogue texts by name; a name not in the list is loaded from Resources "Dialogue/<name>".
public class DialogueDictionary : MonoBehaviour
{
    public static DialogueDictionary curDialogueDictionary;
    public List<TextAsset> dialogueList = new List<TextAsset>();

    void Awake()
    {
        curDialogueDictionary = this;
    }

    public TextAsset get_text_asset_id(string dialogueID)
    {
        TextAsset found = dialogueList.Find(x => x.name == dialogueID);
        return found != null ? found : Resources.Load<TextAsset>("Dialogue/" + dialogueID);
    }
}
