/*
 * Keeps one static combat data list shared by every instance; Start calls the loader only while
 * that list is still null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PVELB_StartBattle : MonoBehaviour
{
	public static List<CombatData> combatData;

	private static void LoadCombatData()
	{
	}

	void Start()
	{
		if(combatData == null)
		{
			LoadCombatData();
		}
	}

	public void start_battle()
	{
	}
}
