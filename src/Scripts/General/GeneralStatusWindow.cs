using UnityEngine;
using System.Collections;


public class GeneralStatusWindow : MonoBehaviour 
{
	//The general being tracked. Instead of analyzing their unit data and ability, we just track their logic.
	//We can get everything we need out of it.
	private CharacterBaseBehavior generalAcc;
	private bool initialized;
	//Changes the HP displayed on the bar.
	public CustomBarModifier hpBar;
	//Track differences in general HP for buffs and such.
	private int previousGeneralHP;

	public ImageAlphaModifier fadeInEffect;
	public ImageAlphaModifier fadeOutEffect;
	private bool combatFlickerActive;

	//"Set-Start" function to give the reference it needs.
	public void initialized_script(CharacterBaseBehavior generalUnit)
	{
		generalAcc = generalUnit;
		previousGeneralHP = generalAcc.combatData.maxHp;
		initialized = true;
	}

	void Update()
	{
		if (initialized)
		{
			//Calculate the percentage of HP the general has left.
			float hpRemaining = 1.0f * generalAcc.combatData.hp / generalAcc.combatData.maxHp;
			//Prevent negative HP from showing, because that's displayed elsewhere completely.
			if (hpRemaining < 0.0f)
			{
				hpRemaining = 0.0f;
			}
			//Also just for safety, prevent more-than-100% HP from displying.
			//It's up to the combat manager to block this one.
			if (hpRemaining > 1.0f)
			{
				hpRemaining = 1.0f;
			}
			hpBar.update_bar(hpRemaining);
			if (generalAcc.combatData.hp < previousGeneralHP && !combatFlickerActive)
			{
				StartCoroutine(combat_red_flicker());
			}
			previousGeneralHP = generalAcc.combatData.hp;
		}
	}

	IEnumerator combat_red_flicker()
	{
		combatFlickerActive = true;

		float curTimer = 0.0f;

		fadeInEffect.start_alpha_mod_effect();
		while (curTimer < fadeInEffect.alphaModDuration)
		{
			curTimer += Time.deltaTime;
			yield return null;
		}

		fadeOutEffect.start_alpha_mod_effect();
		curTimer = 0.0f;
		while (curTimer < fadeOutEffect.alphaModDuration)
		{
			curTimer += Time.deltaTime;
			yield return null;
		}

		combatFlickerActive = false;
	}
}
