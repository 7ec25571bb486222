/*
 * Builds a string from an object type character and an ID, with a digit-counting helper.
 */
using UnityEngine;

public class GameObjectIDHolder : MonoBehaviour {

    #region private functions
    /// <summary>
    /// Counts decimal digits by repeated division: 305 gives 3, and 0 gives 0.
    /// </summary>
    private int get_num_of_digits(int num)
    {

        int count = 0;  
        while (num != 0)
        {
            num /= 10;
            count += 1;
        }
        return count;
    }
    #endregion
    public void set_game_object_ID(char objectType , int idRef)
    {
        string currentPrefix = objectType.ToString();
        int numOfDigits = get_num_of_digits(idRef);
        for (int i = idRef; i != 0; i = i / 10)
        {
            currentPrefix += i % 10;
        }
    }
}
