using UnityEngine;

//The pictures of a unit, on the sprite prefab its UnitData names (spriteDataName).
public class CharacterSpriteData : MonoBehaviour
{
    /// <summary>
    /// Set on the sprite prefab; an unassigned sprite is null.
    /// </summary>
    public Sprite smallImage;
    public Sprite medImage;
    public Sprite largeImage;
    public Sprite armyImage;
}
