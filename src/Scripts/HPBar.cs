using UnityEngine;

public class HPBar : MonoBehaviour 
{
	private CharacterBaseBehavior owner;
	private Camera uiCam;
	//This is the holder for the main HP bar. By getting the transform, we can manage the standard display bar.
	private Transform hpBarHolder;
	//This is the holder for the super bar. The visuals do NOT change when it goes down.
	//Besides that, this works the same as the HP bar.
	private Transform energyBarHolder;
	private SpriteRenderer energyBarFrame;
	private bool energyBarActive = true;
	//If the unit has a buff/time-limited ability, it also has an image to show how long they have remaining timewise.
	private bool isBuffAbility;
	private TimeBasedAbility buffAbility;
	private Transform buffAbilityBar;
	//If the user wants to see unit data, have data prefabbed to display.
	public GameObject detailedData;
	//Any additional data we need.
	public SpriteRenderer tankTypeDisplay;
	public Sprite[] tankTypeIcons;
	public TMPro.TextMeshPro levelNameDisplay;
	//Color struct. Copying from EasyFont.
	[System.Serializable]
	public struct EasyFontTextColor {public Color outlineColor; public Color topColor; public Color bottomColor;}
	public EasyFontTextColor missColor;
	public EasyFontTextColor damageColor;
	//Do the damage text coloring.
	public EasyFontTextMesh[] damageText;
	//Also, to make the text pop when it activates, use these scripts.
	public ObjectScalePopper[] damagePoppers;
	private int currentDamageText;

	//Spell/Ability buffs are shown and tracked differently from moral/stat ones.
	//Carry a prefab and a transform as well as an offset object.
	public GameObject buffDisplayIconPrefab;
	public Transform iconHolder;
	public float iconOffset;
	public Sprite[] buffIcons;
	public EasyFontTextMesh[] buffText;
	private SpriteRenderer barFrame;
	private bool defReady = true;
	private bool atkReady = true;
	private bool spdReady = true;

	/// <summary>
	/// Initialize the hp bar to the correct owner.
	/// </summary>
	/// <param name="setOwner">Set owner.</param>
	public void initialize_hp_bar(CharacterBaseBehavior setOwner, Camera setUICam)
	{
		// The child order is fixed: child 0 is the HP bar, and child 1 is the energy frame,
		// holding the energy bar at 0 and the buff-time bar at 1.
		barFrame = this.GetComponent<SpriteRenderer>();

		hpBarHolder = transform.GetChild(0);
		energyBarHolder = transform.GetChild(1).GetChild(0);
		energyBarFrame = energyBarHolder.parent.gameObject.GetComponent<SpriteRenderer>();

		this.owner = setOwner;

		//Set the "has ability" and "has buff ability" flags first.
		//If no ability, aka minion, energy bar is inactive.
		if (owner.unitAbility == null)
		{
			// Clearing energyBarActive makes Update skip update_energy_bar, which would otherwise
			// read owner.unitAbility while it is null.
			energyBarHolder.gameObject.SetActive(false);
			energyBarActive = false;
			energyBarFrame.enabled = false;
		}
		//Try to get the "TimeBasedAbility".
		//If it works, the unit has a buff-based ability, so carry out that one.
		else
		{
			buffAbility = owner.unitAbility.gameObject.GetComponent<TimeBasedAbility>();
			if (buffAbility != null)
			{
				isBuffAbility = true;
				buffAbilityBar = transform.GetChild(1).GetChild(1);
				// Shown here, then hidden or shown each frame by update_energy_bar according to
				// owner.runAbility.
				buffAbilityBar.gameObject.SetActive(true);
			}
		}

		//Unless the unit is a minion, it has a UnitData we can query of type.
		//If so, set the icon to the appropriate level.
		if (owner.unitData != null)
		{
			// The enum value is used as the index, so tankTypeIcons must be in enum order with one
			// sprite per tank type.
			tankTypeDisplay.sprite = tankTypeIcons[(int)owner.unitData.myData.tankType];
			levelNameDisplay.text = "Lv. " + owner.myLevel + " " + owner.unitData.myData.unitName;
		}

		//If the user wants to see the unit data:
		if (UserData.detailedData && owner.unitData != null)
		{
			detailedData.SetActive(true);
		}
		else if (UserData.detailedData && owner.gameObject.GetComponent<StationaryTurret>() != null)
		{
			// Turrets have no UnitData, so the name comes from StationaryTurret and the type icon
			// is hidden.
			detailedData.SetActive(true);
			tankTypeDisplay.gameObject.SetActive(false);
			levelNameDisplay.text = "Lv. " + owner.myLevel + " " + owner.gameObject.GetComponent<StationaryTurret>().unitName;
		}

		uiCam = setUICam;
	}

	/// <summary>
	/// Make the bar always stay on the unit so it always needed to be updated.
	/// </summary>
	public void update_position()
	{
		// With no camera tagged MainCamera, the bar keeps its last position.
		if (Camera.main != null)
		{
			//Get the position of the unit via the world-position-to-screenposition function.
			Vector3 unitPos = Camera.main.WorldToScreenPoint(owner.GetComponent<Collider>().bounds.center);
			//Take the screen position and now convert it for the UI plane.
			Vector3 pos = uiCam.ScreenToWorldPoint(unitPos);
			//Move the HP Bar belonging to this script.
			transform.position = pos;
			// The lift of 8 is applied after converting to UI space, along the bar's own axes.
			transform.Translate(new Vector3(0, 8));
			//If the player wants detailed data...
			if (UserData.detailedData)
			{
				//...move that prefab too.
				detailedData.transform.position = pos;
				detailedData.transform.Translate(new Vector3(1, 1));
			}
		}
	}
	/// <summary>
	/// Display the different kinds of damage taken.
	/// Normal damage is white.
	/// Miss shows say that instead of a number.
	/// It looks like the sinnoh games, because those are the superior ones.
	/// </summary>
	public void display_damage_taken()
	{
		//A "damage taken" of -1 is a miss. Heal by 0 is ignored.
		if (owner.damageTaken == -1)
		{
			//Check if we need to reset the list of damage text so we can take next ones in line.
			if (currentDamageText >= damageText.Length)
			{
				// The damage texts are reused as a ring. With 3 texts, the fourth hit reuses slot
				// 0. damagePoppers shares the index, so it needs at least as many entries.
				currentDamageText = 0;
			}
			damageText[currentDamageText].Text = "Miss";
			damageText[currentDamageText].OutlineColor = missColor.outlineColor;
			damageText[currentDamageText].FontColorTop = missColor.topColor;
			damageText[currentDamageText].FontColorBottom = missColor.bottomColor;
			damageText[currentDamageText].transform.position = transform.position;
			damageText[currentDamageText].transform.rotation = transform.rotation;
			damagePoppers[currentDamageText].start_pop(damagePoppers[currentDamageText].gameObject, 
			                                           new Vector3(1.0f, 1.0f, 1.0f), 2.0f, 0.3f);
			damageText[currentDamageText].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
			// Resetting damageTaken to 0 consumes the hit, so the next frame does not show it
			// again.
			owner.critActive = false;
			owner.damageTaken = 0;
			currentDamageText++;
		}
		else if (owner.damageTaken != 0)
		{
			//Check if we need to reset the list of damage text so we can take next ones in line.
			if (currentDamageText >= damageText.Length)
			{
				currentDamageText = 0;
			}
			damageText[currentDamageText].Text = owner.damageTaken.ToString();
			damageText[currentDamageText].OutlineColor = damageColor.outlineColor;
			damageText[currentDamageText].FontColorTop = damageColor.topColor;
			damageText[currentDamageText].FontColorBottom = damageColor.bottomColor;
			//If it is a crit, give some visual flair. Show that the crit stat works as a multiplier.
			if (owner.critActive)
			{
				// Slots are reused, so the scale is set on both branches. Otherwise a slot last
				// used for a crit would stay at 1.8.
				damageText[currentDamageText].transform.parent.localScale = new Vector3(1.8f, 1.8f, 1.8f);
				damageText[currentDamageText].Text += "!";
			}
			//Otherwise it is a normal attack, so it should blend in with the rest.
			else
			{
				damageText[currentDamageText].transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			damageText[currentDamageText].transform.position = transform.position;
			damageText[currentDamageText].transform.rotation = transform.rotation;
			damagePoppers[currentDamageText].start_pop(damagePoppers[currentDamageText].gameObject, 
			                                           new Vector3(1.0f, 1.0f, 1.0f), 2.0f, 0.3f);
			damageText[currentDamageText].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
			owner.critActive = false;
			owner.damageTaken = 0;
			currentDamageText++;
		}
	}
	/// <summary>
	/// Updates the state of the buff icons when a new one is added.
	/// </summary>
	public void update_buff_state()
	{
		//First, clear all the icons, since it's easier to remove them and replace them than search through and find, remove, add.
		//Because updates aren't too common, performance doesn't take a major hit.
		//First clear existing icons.
		for (int i = 0; i < iconHolder.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount does not shrink while
			// this loop runs.
			Destroy(iconHolder.GetChild(i).gameObject);
		}
		Vector3 curIconPos = iconHolder.transform.position;
		//Then add new ones.
		for (int i = 0; i < owner.statModifiedTracker.abilityTracker.Count; i++)
		{
			if (owner.statModifiedTracker.abilityTracker[i].statModData.Count > 0)
			{
				if (buffDisplayIconPrefab!= null && iconHolder != null)
				{
					// Abilities with no stat modifications get no icon and take no slot in the
					// row.
					GameObject newIcon = Instantiate(buffDisplayIconPrefab, curIconPos, this.iconHolder.rotation);
					newIcon.transform.parent = this.iconHolder;
					newIcon.GetComponent<SpriteRenderer>().sprite = owner.statModifiedTracker.abilityTracker[i].spriteDisplay;
					// Each icon is placed iconOffset further along -z. With an offset of 0.5,
					// icons sit at 0, -0.5 and -1.
					curIconPos.z -= iconOffset;
				}
			}
		}
	}

	/// <summary>
	/// Displays the buffs recieved.
	/// </summary>
	public void display_buffs_recieved()
	{
		//Reset the ready flags when the text isn't active and the flag can be set to false.
		if (!buffText[0].gameObject.activeSelf && !owner.statModifiedTracker.defBuff)
		{
			// A type re-arms only when its text object is inactive and no buff is pending. Index 0
			// is defence, 1 attack, 2 speed.
			defReady = true;
		}
		if (!buffText[1].gameObject.activeSelf && !owner.statModifiedTracker.atkBuff)
		{
			atkReady = true;
		}
		if (!buffText[2].gameObject.activeSelf && !owner.statModifiedTracker.spdBuff)
		{
			spdReady = true;
		}

		//Every time the type is ready and the flag is triggered from the unit logic...
		if (owner.statModifiedTracker.defBuff && defReady )
		{
			//...create the text...
			create_buff_text(0);
			//...make it so it isn't spawned a bunch...
			defReady = false;
			//...and make sure the flag is reset for the next detected buff.
			owner.statModifiedTracker.defBuff = false;
		}
		// Clearing the tracker flag after showing the text means one buff event shows one text.
		if (owner.statModifiedTracker.atkBuff && atkReady )
		{
			create_buff_text(1);
			atkReady = false;
			owner.statModifiedTracker.atkBuff = false;
		}
		if (owner.statModifiedTracker.spdBuff && spdReady )
		{
			create_buff_text(2);
			spdReady = false;
			owner.statModifiedTracker.spdBuff = false;
		}
	}
	/// <summary>
	/// Helper function to create specific types of buff text.
	/// </summary>
	/// <param name="type">Type.</param>
	void create_buff_text(int type)
	{
		buffText[type].gameObject.SetActive(true);
		buffText[type].transform.localPosition = Vector3.zero;
		// The parent scale is reset because the text object is reused.
		buffText[type].transform.parent.localScale = new Vector3(1, 1, 1);
		buffText[type].transform.rotation = transform.rotation;
		buffText[type].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
	}

	/// <summary>
	/// Updates the HP bar based on the owner's unit logic.
	/// </summary>
	public void update_hp_bar()
	{
		// Multiplying by 1.0f forces float division. For example, hp 30 of maxHp 120 gives an x
		// scale of 0.25.
		hpBarHolder.transform.localScale = new Vector3( 1.0f * owner.combatData.hp / owner.combatData.maxHp, hpBarHolder.transform.localScale.y, 1);
	}
	/// <summary>
	/// Updates the Energy bar based on the owner's ability.
	/// </summary>
	public void update_energy_bar()
	{
		//Scale the bar according to the ratio given by its unit ability logic.
		Vector3 scale = energyBarHolder.localScale;
		// The ratio is used directly as the x scale, so 0.5 draws a half-length bar.
		scale.x = owner.unitAbility.get_cooldown_ratio();
		energyBarHolder.localScale = scale;
		//If the unit has a buff, it has an ability that can only be active for a given amount of time.
		//If that buff-ability is active, change the bar associated with it.
		//Always make sure when it is inactive that thee bar is hidden.
		//The reason this is based on the ability and not the skill being active is because that will ALWAYS be true.
		if (isBuffAbility)
		{
			if (owner.runAbility)
			{
				// Checking activeInHierarchy first avoids calling SetActive every frame.
				if (!buffAbilityBar.gameObject.activeInHierarchy)
				{
					buffAbilityBar.gameObject.SetActive(true);
				}
				//Similar to above, use the ratio the logic gives you.
				scale = buffAbilityBar.localScale;
				scale.x = buffAbility.get_remaining_ratio();
				buffAbilityBar.localScale = scale;
			}
			else
			{
				if (buffAbilityBar.gameObject.activeInHierarchy)
				{
					buffAbilityBar.gameObject.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Position is updated before damage is displayed, because damage text spawns at this bar's
	/// current position.
	/// </summary>
	void Update()
	{
		//Like all objects that should properly display in real-time, it needs an owner to do that.
		//From there on, it adjusts to settings change and updates.
		if (owner != null && owner.gameObject.activeInHierarchy && owner.combatData.hp > 0)
		{
			//Change between needing detailed data or not.
			if (UserData.detailedData)
			{
				if (!detailedData.activeInHierarchy)
				{
					detailedData.SetActive(true);
				}
			}
			else
			{
				if (detailedData.activeInHierarchy)
				{
					detailedData.SetActive(false);
				}
			}
			//Units that don't have an ability wont need the active bar, so it is deactivated.
			if (owner.playerOwner != 0 && owner.playerOwner != 1 && energyBarActive)
			{
				energyBarHolder.gameObject.SetActive(false);
				energyBarActive = false;
				energyBarFrame.enabled = false;
				energyBarActive = false;
				if (isBuffAbility)
				{
					buffAbilityBar.gameObject.SetActive(false);
				}
			}
			//Only run if we have an owner. That owner gets to tell us where to sit.
			update_position();
			//Pretty standard stuff. Check if HP is not full...
			if (owner.combatData.hp != owner.combatData.maxHp)
			{
				// The bar and its frame show only while HP differs from max.
				if (!hpBarHolder.gameObject.activeInHierarchy)
				{
					hpBarHolder.gameObject.SetActive(true);
				}
				barFrame.enabled = true;
				update_hp_bar();
			}
			//...don't display HP when it's not needed...
			else
			{
				barFrame.enabled = false;
				if (hpBarHolder.gameObject.activeInHierarchy)
				{
					hpBarHolder.gameObject.SetActive(false);
				}
			}
			display_damage_taken();
			//As long as the bar is active, move it to reflect proper HP.
			if (energyBarActive)
			{
				update_energy_bar();
			}
			//Only if it can actually get buffs:
			if (owner.statModifiedTracker != null)
			{
				display_buffs_recieved();
				if (owner.statModifiedTracker.requiresUpdate)
				{
					update_buff_state();
					// Cleared after the rebuild, so icons are rebuilt only when the tracker marks
					// a change.
					owner.statModifiedTracker.requiresUpdate = false;
				}
			}
		}
		//...but when the unit's HP reaches zero, it needs to disable.
		//This is done by having the owner tell it to. It's there so it can exist for death animations and such.
		else if (owner.combatData.hp <= 0)
		{
			// The bar destroys itself once its owner's HP is zero or below.
			Destroy(gameObject);
		}
		else
		{
			// The bar is parked off-screen instead of deactivated, so Update keeps running and the
			// bar returns when its owner is active again.
			transform.position = new Vector3(1000, 1000);
		}
	}
}
