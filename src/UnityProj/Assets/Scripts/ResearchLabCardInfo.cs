/*
 * Fills a full-screen info card for one tank from its UnitData and shows it while the resource
 * canvas is hidden. Close reverses both steps, so every Init should be paired with a Close. Init
 * sets the text and sprites, then get_ability_data shows or hides the active and passive ability
 * panels.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResearchLabCardInfo : MonoBehaviour {
	public SceneObjectSwapperAccScript objectSwapper;
	public TextMeshProUGUI tankName;
	public TextMeshProUGUI normalName;
	public Image tankType;
	public Image tankRarity;
	public Image characterPic;

	public TextMeshProUGUI health;
	public TextMeshProUGUI armor;
	public TextMeshProUGUI evasion;
	public TextMeshProUGUI rotation;
	public TextMeshProUGUI speed;
	public TextMeshProUGUI range;
	public TextMeshProUGUI damage;
	public TextMeshProUGUI attackSpd;

	public TextMeshProUGUI critRate;
	public TextMeshProUGUI critMult;
	public TextMeshProUGUI accuracy;
	public TextMeshProUGUI penetration;

	public GameObject abilityDisplayActive;
	public GameObject abilityDisplayPassive;

	public Sprite[] typeRefs;
	public Sprite[] rarityRefs;

	// Use this for initialization
	public void Init (UnitData tankData) {
		tankName.text = tankData.myData.unitName;
		normalName.text = tankData.myData.normalName;
		// Both sprite arrays are indexed by value: typeRefs by the tankType enum's integer and
		// rarityRefs by rarity minus one, so rarity 1 uses element 0. Each array must be ordered
		// and long enough to match these values.
		tankType.sprite = typeRefs[(int)tankData.myData.tankType];
		tankRarity.sprite = rarityRefs[tankData.myData.rarity - 1];
		characterPic.sprite = tankData.TankPortraitXL;
		// Health, armor and damage come from the scaling stats at GameData.MAXLEVEL, so the card
		// shows max-level values, while the remaining stats are read unscaled from myData.
		BaseUnitStat.UnitStats tempStat = tankData.myData.unitScalingStat.get_scale_stat(GameData.MAXLEVEL);
		health.text =  tempStat.hp.ToString ();
		armor.text =  tempStat.armor.ToString ();
		damage.text =  tempStat.damage.ToString ();
		evasion.text =  tankData.myData.evasion.ToString () + "%";
		rotation.text =  tankData.myData.turnSpeed.ToString ();
		speed.text =  tankData.myData.moveSpeed.ToString ();
		range.text =  tankData.myData.range.ToString ();
		attackSpd.text =  tankData.myData.attackSpd.ToString ();
		critRate.text =  tankData.myData.critRate.ToString () + "%";
		critMult.text =  tankData.myData.critHit.ToString () + "%";
		accuracy.text =  tankData.myData.accuracy.ToString () + "%";
		penetration.text =  tankData.myData.armorPen.ToString () + "%";

		get_ability_data (tankData);

		UIScreenSwapper.ResourceCanvasSwitchModify (false);
		gameObject.SetActive (true);
		Debug.Log ("Info opened");
	}

	void get_ability_data(UnitData tankData)
	{
		// Each panel expects its name label as child 0 and its description as child 1; a missing
		// ability hides the panel instead of leaving old text showing.
		if ((tankData.myData.abilityData != null))
		{
			abilityDisplayActive.SetActive(true);
			abilityDisplayActive.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = tankData.myData.abilityData.abilityName + " (Active):";
			abilityDisplayActive.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = tankData.myData.abilityData.abilityDescription;
		}
		else
		{
			abilityDisplayActive.SetActive(false);
		}
		
		if ((tankData.myData.passiveAbility != null))
		{
			abilityDisplayPassive.SetActive(true);
			// The passive ability is an object whose PassiveAbility component supplies the name
			// and the description.
			abilityDisplayPassive.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = tankData.myData.passiveAbility.GetComponent<PassiveAbility>().abilityName + " (Passive):";
			abilityDisplayPassive.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = tankData.myData.passiveAbility.GetComponent<PassiveAbility>().abilityDescription;
		}
		else
		{
			abilityDisplayPassive.SetActive(false);
		}
	}
	public void Close()
	{
		UIScreenSwapper.ResourceCanvasSwitchModify(true);
		gameObject.SetActive (false);
	}
}
