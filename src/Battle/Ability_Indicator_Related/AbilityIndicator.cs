/*
 * Shows a tappable ability bubble over one unit, placed in the space of the main camera's first
 * child camera. initialize_indicator must run before anything else, since Update and the
 * positioning and fade code use the renderers, camera and unit it stores. Update keeps the bubble
 * over the unit, shows it when a player unit's ability becomes ready, fades it out when the
 * ability runs, and destroys the indicator once the unit is gone or has no hp. use_ability is the
 * tap path: it fires the ability and starts the same fade.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AbilityIndicator : MonoBehaviour {

	private CharacterBaseBehavior unitTracker;
	
	public GameObject trackerObject;
	private Camera uiCam;
	private Vector3 originalScale;

	private SpriteRenderer bubbleRenderer;
	private SpriteRenderer veinRenderer;

	private Vector3 offsetVal;

	private CharacterController myUnitController;

	/// <summary>
	/// True while disable_button is fading the bubble, so Update does not start a second fade on
	/// every frame that runAbility stays set.
	/// </summary>
	private bool disableProcessActive;
	
	public void initialize_indicator(CharacterBaseBehavior characterScript, Vector3 posOffset)
	{
		Debug.Log("track indicator");
		offsetVal = posOffset;
		bubbleRenderer = trackerObject.GetComponent<SpriteRenderer>();
		veinRenderer = trackerObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
		uiCam = Camera.main.gameObject.transform.GetChild(0).GetComponent<Camera>();
		transform.rotation = uiCam.transform.rotation;
		transform.Rotate(180.0f * Vector3.up, Space.Self);
		unitTracker = characterScript;
		originalScale = trackerObject.transform.localScale;
	}

	public void update_tracker_pos(){
		if (Camera.main != null) {
			if (myUnitController == null) {
				myUnitController = unitTracker.GetComponent<CharacterController>();
			}
			Vector3 unitTopCoord = myUnitController.bounds.center;
			// The controller's bounds center plus half its height gives the top of the unit, where
			// the bubble sits.
			unitTopCoord.y += myUnitController.height/2.0f;

			Vector3 screenPos = Camera.main.WorldToScreenPoint (unitTopCoord);
			// Projects through the main camera to screen pixels, then back out through the UI
			// camera, so the bubble lies over the unit as seen on screen.
			Vector3 worldUIPos = uiCam.ScreenToWorldPoint (screenPos);
			transform.position = worldUIPos;
			transform.Translate (new Vector3 (-1.0f, 1.0f, 0.0f) + offsetVal);
		}
	}

	public void use_ability()
	{
		// Disabling the collider first keeps another tap from firing the ability again during the
		// fade.
		GetComponent<Collider>().enabled = false;
		unitTracker.activate_ability ();

		StartCoroutine (disable_button ());

		if (UserData.tutorialActive && UserData.unitAbilityTutorialPlayed && UserData.combatNameRef == "0_Tutorial Battle_2" &&
		    !UserData.unitAbilityTutorialEnd) {
			GlobalSystemMessage.add_message("COMBAT_TUTORIAL", "UNIT_ABILITY_USED");
			UserData.unitAbilityTutorialEnd = true;
		}
	}

	private Color modify_alpha( Color inputColor, float modVal)
	{
		inputColor.a += modVal;
		if (inputColor.a < 0.0f) {
			inputColor.a = 0.0f;
		}

		if (inputColor.a > 1.0f) {
			inputColor.a = 1.0f;
		}
		return inputColor;
	}

	private IEnumerator disable_button()
	{
		// Pops the bubble to 1.3 times its size, then lowers alpha by 2 per second for 0.5
		// seconds, taking an opaque bubble to about 0 before hiding it.
		trackerObject.transform.localScale = originalScale * 1.3f;
		disableProcessActive = true;
		float timeTracker = 0.5f;
		while (timeTracker > 0.0f) {
			timeTracker -= Time.deltaTime;

			bubbleRenderer.color = modify_alpha(bubbleRenderer.color, -2.0f * Time.deltaTime);
			veinRenderer.color = modify_alpha(veinRenderer.color, -2.0f * Time.deltaTime);

			yield return null;
		}
		trackerObject.SetActive (false);

		disableProcessActive = false;
	}
	
	void Update()
	{
		if (unitTracker == null || unitTracker.gameObject == null)
		{
			Destroy(gameObject);
		}
		else if (unitTracker.gameObject.activeInHierarchy)
		{
			update_tracker_pos();

			if (unitTracker.combatData.hp <= 0)
			{
				StopAllCoroutines();
				Destroy(gameObject);
			}

			if (unitTracker.abilityUseReady && unitTracker.isPlayerUnit && !trackerObject.activeInHierarchy)
			{
				// Adding 1 clamps to fully opaque, undoing any earlier fade.
				bubbleRenderer.color = modify_alpha(bubbleRenderer.color, 1.0f);
				veinRenderer.color = modify_alpha(veinRenderer.color, 1.0f);

				GetComponent<Collider>().enabled = true;
				trackerObject.SetActive(true);
				trackerObject.transform.localScale = originalScale;

				if (UserData.tutorialActive && !UserData.unitAbilityTutorialPlayed && UserData.combatNameRef == "0_Tutorial Battle_2") {
					// The tutorial message carries a tag string followed by the bubble's x, y and
					// z as doubles.
					using (MemoryStream ms = new MemoryStream ()) {
						using (BinaryWriter writeBin = new BinaryWriter (ms)) {
							writeBin.Write ("UNIT_ABILITY_TUTORIAL");
							writeBin.Write ((double)trackerObject.transform.position.x);
							writeBin.Write ((double)trackerObject.transform.position.y);
							writeBin.Write ((double)trackerObject.transform.position.z);
						}
						GlobalSystemMessage.add_message("COMBAT_TUTORIAL", ms.ToArray());
					}
					UserData.unitAbilityTutorialPlayed = true;
				}
			}

			if (unitTracker.runAbility && !disableProcessActive)
			{
				StartCoroutine(disable_button());
			}
		}
	}
}
