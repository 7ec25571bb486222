/*
 * Floating name, HP, damage and buff display that follows one character.
 * initialize_general_info_display binds the owner and the UI camera and enables the component.
 * Each Update then moves the display over the owner, shows and clears any pending damage value,
 * shows buff pop-ups and refreshes the HP bar. Once the owner is gone, the display destroys
 * itself. Damage text cycles through a small ring of reused text meshes, so several numbers can
 * fade at once.
 */
using UnityEngine;

public class GeneralCombatInfo : MonoBehaviour 
{
    CharacterBaseBehavior owner;
    Camera uiCam;

    public CustomBarModifier hpDisplay;
    public TextMesh nameLevelDisplay;
    
    [System.Serializable]
    public struct EasyFontTextColor
    {
        public Color outlineColor;
        public Color topColor;
        public Color bottomColor;
    }

    /// <summary>
    /// Reused in turn; currentDamageText is the next one to write and wraps to 0.
    /// </summary>
    public EasyFontTextMesh[] damageText;
    private int currentDamageText;
    public EasyFontTextMesh[] buffText;
    private int currentBuffText;
    public EasyFontTextColor  missColor;
    public EasyFontTextColor damageColor;

    /// <summary>
    /// Per-buff flags that arm a pop-up; see display_buffs_recieved.
    /// </summary>
    private bool defReady = false;
    private bool atkReady = false;
    private bool spdReady = false;

    /// <summary>
    /// Projects the centre of the owner's collider to the screen through the main camera, then back
    /// into world space through the UI camera. This places the display over the character in the UI
    /// camera's view, with the screen point's depth used as the distance from the UI camera.
    /// </summary>
    public void update_position()
    {
        if(Camera.main != null && owner != null)
        {
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(owner.GetComponent<Collider>().bounds.center);
            Vector3 worldPoint = uiCam.ScreenToWorldPoint(screenPoint);
            this.transform.position = worldPoint;
            this.transform.Translate(new Vector3(0, 0, 0)); 
        }
        else
        {
            if(Camera.main == null)
            {
                Debug.Log("Main Camera is null!");
            }

            if(owner == null)
            {
                Debug.Log("Owner is null!");
            }
        }
    }

    /// <summary>
    /// A flag is armed on any call where its buff is off while its text object is active. The next
    /// call with that buff on shows the text, restarts its fade and disarms the flag. The else-if
    /// chain shows at most one pop-up per call, checking def, then atk, then spd.
    /// </summary>
    public void display_buffs_recieved()
    {
        
        if(!owner.statModifiedTracker.defBuff && buffText[0].gameObject.activeSelf)
        {
            defReady = true;
        }
        if(!owner.statModifiedTracker.atkBuff && buffText[1].gameObject.activeSelf)
        {
            atkReady = true;
        }
        if(!owner.statModifiedTracker.spdBuff && buffText[2].gameObject.activeSelf)
        {
            spdReady = true;
        }

        
        if (owner.statModifiedTracker.defBuff && defReady)
        {
            buffText[0].gameObject.SetActive(true);
            buffText[0].transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            buffText[0].transform.rotation = this.transform.rotation;

            buffText[0].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
            defReady = false;
        }
        else if (owner.statModifiedTracker.atkBuff && atkReady)
        {
            buffText[1].gameObject.SetActive(true);
            buffText[1].transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            buffText[1].transform.rotation = this.transform.rotation;
            
            buffText[1].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
            atkReady = false;
        }
        else if (owner.statModifiedTracker.spdBuff && spdReady)
        {
            buffText[2].gameObject.SetActive(true);
            buffText[2].transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            buffText[2].transform.rotation = this.transform.rotation;
            
            buffText[2].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
            spdReady = false;
        }
    }

    /// <summary>
    /// owner.damageTaken is a handoff value: -1 shows "Miss", any other non-zero value is shown as
    /// a number, and 0 means nothing is pending. Both branches reset damageTaken and critActive
    /// after drawing, so the same hit is not shown twice, and they advance the ring index. At most
    /// one hit is shown per call.
    /// </summary>
    public void display_damage_taken()
    {
        //If the value is negative, it means the attack was a miss
        //Display Miss
        
        if (owner.damageTaken == -1)
        {
            // The index wraps before use; with four meshes, writing slot 3 leaves the index at 4,
            // so the next hit wraps to slot 0.
            if (currentDamageText >= damageText.Length)
            {
                currentDamageText = 0;
            }

            damageText[currentDamageText].Text = "Miss";

            damageText[currentDamageText].OutlineColor = missColor.outlineColor;
            damageText[currentDamageText].FontColorTop = missColor.topColor;
            damageText[currentDamageText].FontColorBottom = missColor.bottomColor;

            damageText[currentDamageText].transform.position = this.transform.position;
            damageText[currentDamageText].transform.rotation = this.transform.rotation;
            damageText[currentDamageText].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
          

            owner.critActive = false;
            owner.damageTaken = 0;

            currentDamageText += 1;
        }
        else if(owner.damageTaken != 0)
        {
            if (currentDamageText >= damageText.Length)
            {
                currentDamageText = 0;
            }

            damageText[currentDamageText].Text = owner.damageTaken.ToString();
            damageText[currentDamageText].OutlineColor = damageColor.outlineColor;
            damageText[currentDamageText].FontColorTop = damageColor.topColor;
            damageText[currentDamageText].FontColorBottom = damageColor.bottomColor;

            // Critical hits are drawn at 1.8 times scale with a trailing "!". Because the mesh is
            // reused, the scale is set back to 1 for other hits.
            if (owner.critActive)
            {
                damageText[currentDamageText].transform.parent.localScale = new Vector3(1.8f, 1.8f, 1.8f);
                damageText[currentDamageText].Text += "!";
            }
            else
            {
                damageText[currentDamageText].transform.parent.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            damageText[currentDamageText].transform.position = this.transform.position;
            damageText[currentDamageText].transform.rotation = this.transform.rotation;

            damageText[currentDamageText].GetComponent<EasyFontTextAlphaFader>().initialize_fade();
            
            owner.critActive = false;
            owner.damageTaken = 0; 

            currentDamageText += 1;
        }
    }

    /// <summary>
    /// If Update runs before this is called, there is no owner and the object destroys itself. The
    /// label reads, for example, "Lv. 3 " followed by the owner's BaseGeneral name.
    /// </summary>
    public void initialize_general_info_display(CharacterBaseBehavior ownerInput, Camera uiCamInput)
    {
        owner = ownerInput;
        uiCam = uiCamInput;
        nameLevelDisplay.text = "Lv. " + owner.myLevel + " " + owner.GetComponent<BaseGeneral>().generalName;
        this.enabled = true;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // With no owner, including one destroyed since the last frame, the display removes itself.
        // HP goes to the bar as a fraction; for example, 450 of 600 gives 0.75.
        if(owner != null)
        {
            update_position();
            display_damage_taken();
            display_buffs_recieved();
            //Update HP Bar

            hpDisplay.update_bar((float)owner.combatData.hp / (float)owner.combatData.maxHp);
        }
        else
        {
            Destroy(this.gameObject);
        }
	}
}
