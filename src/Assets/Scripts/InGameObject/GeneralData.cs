using System.Collections.Generic;
using UnityEngine;

//A general's prefab: name, portraits, the unit spawned for it in battle and the abilities it can equip.
public class GeneralData : MonoBehaviour
{
    public string generalName;
    public Sprite GeneralSprite;
    public Sprite GeneralFullBodySprite;
    public GameObject generalObject;
    public List<BaseAbility> abilityList;
}
