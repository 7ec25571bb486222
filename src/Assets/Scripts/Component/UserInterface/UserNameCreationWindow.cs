/*
 * Lets the player pick a user name once a general has been chosen. Start shows the flag and
 * full-body portrait of the first entry in UserData.generals and remembers a key for that general.
 * On confirm, the name is checked locally and then on the server. Only if every check passes is
 * the name stored and saved, the other two generals' bundles unloaded, and the window hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserNameCreationWindow : MonoBehaviour {
	public Image bgImageDisplay;
	public Sprite usFlag;
	public Sprite gbFlag;
	public Sprite ussrFlag;
	public Image generalPortraitDisplay;

	public GeneralDictionary genDictionary;

	public Text inputTextBox;
	/// <summary>
	/// Stays null when the general's name matches none of the three cases in Start, and then
	/// confirm unloads no bundles.
	/// </summary>
	private string selectedGeneral;

	public InputField inputField;
	public GameObject errorDisplay;
	public Text errorText;

	void Start () {
		GeneralData generalData = genDictionary.get_general_data(UserData.generals[0].generalID);
		if(generalData.name == "General_USA") {
			bgImageDisplay.sprite = usFlag;
			selectedGeneral = "general_usa";
		}else if(generalData.name == "General_USSR") {
			bgImageDisplay.sprite = ussrFlag;
			selectedGeneral = "general_ussr";
		}else if(generalData.name == "General_UK") {
			bgImageDisplay.sprite = gbFlag;
			selectedGeneral = "general_uk";
		}

		generalPortraitDisplay.sprite = generalData.GeneralFullBodySprite;
	}

	public void confirm_character_creation() {
		if(check_valid_userID(inputTextBox.text)) {
			UIScreenSwapper.ResourceCanvasSwitchModify(true);
			UserData.userName = inputTextBox.text;

			// add new player to db
			AmazonCognitoServices.SavePlayerData(true);

			// Keeps only the chosen general's bundle loaded. For example, with general_uk, both
			// general_usa and general_ussr are force-unloaded.
			if(selectedGeneral == "general_usa") {
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_ussr");
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_uk");
			}else if(selectedGeneral == "general_ussr") {
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_usa");
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_uk");
			}else if(selectedGeneral == "general_uk") {
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_usa");
				AssetBundleLoadManager.bundleManager.force_unload_resource_obj("general_ussr");
			}

			gameObject.SetActive(false);
		}
	}

	private bool check_valid_userID(string inputID) {
		// check that string is not null , and is between 3 to 14 characters long
		if(inputID == null || inputID.Length < 3 || inputID.Length > 14) {
			errorDisplay.SetActive(true);
			errorText.text = "Name must be between 3 to 14 characters";
			return false;
		}

		//iterate per char, confirm alphanum
		for (int i = 0; i < inputID.Length; i++) {
			// char.IsLetterOrDigit accepts any Unicode letter, so non-ASCII letters pass while
			// spaces and punctuation fail.
			if (!char.IsLetterOrDigit(inputID[i])) {
				errorDisplay.SetActive(true);
				errorText.text = "Name must contain only letters and numbers";
				return false;
			}
		}

		// check that name doesnt already exist
		if(!WCFServerConnection.create_player_userID(inputID)) {
			// Reached when the server call returns false. That call runs only after the length and
			// character checks have passed.
			errorDisplay.SetActive(true);
			errorText.text = "Name " + inputID + " already exists";
			return false;
		}


		return true;
	}
}
