using UnityEngine;
using UnityEngine.UI;

public class SaveFileUploader : MonoBehaviour {

    //Current access code for upload passoword
    public string accessCode;
    public string secAccessCode;
    //The user id associated with current save file
    public string userID;
    //The user save file to upload
    public string userSaveFile;
}
