using UnityEngine;

//A factory slot of the construction screen; its state is saved in UserData.factorySlots (as an int).
public class ConstructionSlot : MonoBehaviour
{
    public enum SlotState { LOCKED, EMPTY, CONSTRUCTING, COMPLETE }
}
