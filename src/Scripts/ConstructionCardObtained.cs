using UnityEngine;
using TMPro;

//Show off a tank and a few details when the player wins a tank unit.

public class ConstructionCardObtained : MonoBehaviour 
{
	//Initialize this by the unit data.
	public void initialize_card_obtained_window(UnitData tankData, UserData.TankSaveData tankSaveData)
	{
	}
}
