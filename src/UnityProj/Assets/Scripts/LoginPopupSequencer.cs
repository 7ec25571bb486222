/*
 * Start and then each Update check whether tile Tile_zone1_mine_2 has clearProgress 2. The first
 * time it does, the coroutine shows the announcement, waits for it to close, then shows the
 * calendar and enables the clouds.
 */
using UnityEngine;
using System.Collections;

public class LoginPopupSequencer : MonoBehaviour {

	public static bool displayPopup;
	public GameObject calendarObject;
	/// <summary>
	/// Static, so the sequence plays at most once per run, even across scene loads.
	/// </summary>
	static bool popupUpDisplay = false;
	public GameObject announcementObject;
	public CloudPartingController cloudController;

	public TileController tileController;
	public IEnumerator PlayPopupSequence()
	{
		announcementObject.gameObject.SetActive (true);
		while (!announcementObject.GetComponent<AnnouncementSystem> ().windowClosed)
		{
			yield return null;
		}
		calendarObject.SetActive (true);
		
		cloudController.enabled = (true);
		
	}
	bool check_availability()
	{
		if (UserData.tileClearDictionary.ContainsKey ("Tile_zone1_mine_2")) 
		{
			if(UserData.tileClearDictionary["Tile_zone1_mine_2"].clearProgress == 2)
			{
				return true;
			}
		}
		return false;
	}
	// Use this for initialization
	void Start () {
		UserData.initialize_tile_clear_dictionary ();
		if ( !popupUpDisplay && check_availability() )
		{
			popupUpDisplay = true;
			StartCoroutine(PlayPopupSequence());
		}
		else if (!check_availability() || popupUpDisplay)
		{
			tileController.enabled = true;
		}
	}
	void Update()
	{
		if ( !popupUpDisplay && check_availability() )
		{
			popupUpDisplay = true;
			StartCoroutine(PlayPopupSequence());
		}
	}
}
