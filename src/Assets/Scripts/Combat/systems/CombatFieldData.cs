using UnityEngine;

//Marks the battle's field object (CombatBaseScript.myCurCombatField).
public class CombatFieldData : MonoBehaviour
{
}
