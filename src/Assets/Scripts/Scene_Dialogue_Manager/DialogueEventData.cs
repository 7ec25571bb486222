using UnityEngine;
using System.Collections.Generic;

// A story event (bundled prefab "Chapter N/<eventID>"): the dialogue text names, its characters and its backgrounds.
public class DialogueEventData : MonoBehaviour
{
    [System.Serializable]
    public class CharacterData
    {
        public string charID;
        public Sprite charImage;
        public List<string> charName;
        public int preferSlot;
    }

    [System.Serializable]
    public struct BackgroundData
    {
        public string backgroundID;
        public Sprite backgroundSprite;
    }

    public List<string> dialogueNameList;
    public List<CharacterData> charList;
    public BackgroundData[] eventBGData;
}
