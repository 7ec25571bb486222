/*
 * Fills one combat card's UI from a per-unit data struct and a set of shared sprite tables, and
 * switches the card between a normal and a grayed-out tint. update_unit picks the frame,
 * background and type icon by the tank type's enum value, and the rarity badge by rarity minus
 * one. disable_card and enable_card check a flag first, so repeated calls in the same state leave
 * the colors alone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CombatTankCard : MonoBehaviour
{
    // components to check
    public Image cardBGDisplay;
    public Image portraitDisplay;
    public Image tankTypeDisplay;
    public Image tankPtDisplay;
    public TextMeshProUGUI tankPtTextDisplay;
    public TextMeshProUGUI levelDisplay;
    public Image rarityDisplay;
    public Image tankTypeFrame;

    public TankCombatGeneralCardData generalData;
    /// <summary>
    /// Starts false, so enable_card does nothing until disable_card has run once.
    /// </summary>
    bool disabled = false;
    public Color grayColorMod;
    
    public void disable_card()
    {
        if (!disabled)
        {
            disabled = true;
            // Only the background and portrait are tinted; the icons, frame and text keep their
            // colors.
            cardBGDisplay.color = portraitDisplay.color = grayColorMod;
        } 
    }
    public void enable_card()
    {
        if (disabled)
        {
            disabled = false;
            cardBGDisplay.color = portraitDisplay.color = Color.white;
        }
    }

    public void update_unit(TankCombatCardData tankCombatCardData)
    {
        // This check only logs; execution carries on to the indexing below either way.
        if (generalData.frameBorder == null)
        {
            Debug.Log("GeneralData frameborder not set!");
        }
        // Each sprite array is indexed by the enum's integer value, so cardBG, typeIcon and
        // frameBorder need one entry per tank type, in enum order.
        tankTypeFrame.sprite = generalData.frameBorder[(int)tankCombatCardData.tankType];
        cardBGDisplay.sprite = generalData.cardBG[(int)tankCombatCardData.tankType];
        portraitDisplay.sprite = tankCombatCardData.tankPortrait;
        tankTypeDisplay.sprite = generalData.typeIcon[(int)tankCombatCardData.tankType];
        // The cost icon reuses the type icon for the same tank type.
        tankPtDisplay.sprite = generalData.typeIcon[(int)tankCombatCardData.tankType];
        tankPtTextDisplay.text = tankCombatCardData.cost.ToString();
        levelDisplay.text = "Lv. " + tankCombatCardData.level.ToString(); 
        // Rarity is 1-based: rarity 1 reads rating[0] and rarity 3 reads rating[2], while rarity 0
        // would index -1 and throw.
        rarityDisplay.sprite = generalData.rating[tankCombatCardData.rarity - 1];
    }

    public struct TankCombatCardData
    {
        public UnitData.TankTypes tankType;
        public Sprite tankPortrait;
        public int rarity;
        public int level;
        public int cost;
    }

   [System.Serializable]
    public struct TankCombatGeneralCardData
    {
       public Sprite[] cardBG;
       public Sprite[] typeIcon;
       public Sprite[] rating;
       public Sprite[] frameBorder;  
   }
}
