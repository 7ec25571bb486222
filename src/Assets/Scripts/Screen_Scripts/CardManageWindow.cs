using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// Base of the screens that list the player's tank cards (army, upgrade, recycle, collection pages): the sort order they share.
public class CardManageWindow : MonoBehaviour
{
    // A card as listed: where it sits in its list (i_cardRef) and its save data.
    public struct CardStorageEntry
    {
        public int i_cardRef;
        public UserData.TankSaveData tankData;
    }

    // -1 list order, 0 level (highest first), 1 rarity (highest first, then level), 2 name (A to Z)
    public int sortOption = -1;

    // A sort button's choice; the button then has the screen list its cards again
    public void set_sort_option(int mode)
    {
        sortOption = mode;
    }

    public List<CardStorageEntry> sort_card_list(List<UserData.TankSaveData> tankList, int mode)
    {
        List<CardStorageEntry> entries = new List<CardStorageEntry>();
        for (int i = 0; i < tankList.Count; i++)
        {
            entries.Add(new CardStorageEntry { i_cardRef = i, tankData = tankList[i] });
        }

        if (mode == 0)
        {
            return entries.OrderByDescending(x => x.tankData.level).ToList();
        }
        else if (mode == 1)
        {
            return entries.OrderByDescending(x => UnitDictionary.unitDictionaryRef.get_unit_data(x.tankData.tankID).myData.rarity)
                .ThenByDescending(x => x.tankData.level).ToList();
        }
        else if (mode == 2)
        {
            return entries.OrderBy(x => UnitDictionary.unitDictionaryRef.get_unit_data(x.tankData.tankID).myData.unitName, System.StringComparer.Ordinal)
                .ThenByDescending(x => x.tankData.level).ToList();
        }
        return entries;
    }
}
