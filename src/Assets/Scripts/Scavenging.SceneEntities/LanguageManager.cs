/*
 * Looks up display text by ID in a static map shared by every instance, returning an empty string
 * for IDs it lacks.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager : MonoBehaviour {

    static Dictionary<string, string> mapLangID = new Dictionary<string, string>();

    public static string GetText( string textID, string retText ) {
        if ( mapLangID.ContainsKey( textID ) )
            return mapLangID[textID];

        return string.Empty;
    }

    void Start() {
        
    }
	
    void Update() {
		
    }

}
