/*
 * Drives one hand card in combat, from affordability checks to unit deployment. Each frame, Update
 * asks playerLogic.unit_placeable whether the card can be played, toggles the card and its
 * cooldown fill, and while a drag is active raycasts the pointer onto the Ground layer to move the
 * preview unit and drop marker. initialize_drag_drop starts a drag; end_drag_drop either commits
 * it, hiding the preview and handing confirm_unit_deployment to the spawn particle as its
 * callback, or cancels it. playerLogic.playerDropProcessActive is shared across cards and is
 * checked before a drag starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/**
 * @brief 클릭 앤 드래그 관리 클래스 - 캐릭터가 소환된 이후부터 진행되는 부분 담당
 */
public class DragHandler : MonoBehaviour {
	/********************************************/
	/* component                                */
	/********************************************/
	private Vector3 startPosition;
	private GameObject unitPrefab;
	private PlayerLogic playerLogic;
	private PlayerSpawnPt spawnPt;
	private Vector3 originalScale;

	/// <summary>
	/// Used both as the divisor of the cooldown fill and as the cost passed to unit_placeable.
	/// </summary>
	[HideInInspector] public int cardCost;
	private CombatTankCard cardDisplayInfo;
	
	private UIUnitIconAnimation animationHandler;
	
	public Image cooldownImage;
	
	public ObjectScalePopper popAnimator;
	
	/// <summary>
	/// Lets the pop animation play once each time the card becomes affordable; cleared when it is
	/// unaffordable.
	/// </summary>
	private bool expanding = false;
	
	private bool cardAvailable = false;
	
	private bool successfulClick = false;
	
	private bool dragProcessActive = false;

	/// <summary>
	/// Set once the pointer ray hits ground; only cancel_drag_drop clears it.
	/// </summary>
	private bool dropValid = false;

	public GameObject unitSpawnPtTracker;
	public GameObject spawnParticle;

	public TargetScaleModifier scaleModifier;

	/// <summary>
	/// dropCancel is recomputed each frame from the pointer's height over the card; dropConfirm,
	/// once set, stops Update and makes later end_drag_drop calls take the cancel path.
	/// </summary>
	private bool dropCancel = false;
	private bool dropConfirm = false;

	public TMPro.TextMeshProUGUI costOverflowDisplay;

	//The AI's choices on the lane of the player's last drop (SimpleAILogic).
	public enum xPosList { half, offset }
	
	
	/********************************************/
	/* public method                            */
	/********************************************/
	public void initialize_button(GameObject setUnitPrefab, PlayerLogic setPlayerLogic, PlayerSpawnPt spawnPos, int setCardCost){
		unitPrefab = setUnitPrefab;
		playerLogic = setPlayerLogic;
		spawnPt = spawnPos;
		
		cardCost = setCardCost;
		
		cardDisplayInfo = gameObject.GetComponent<CombatTankCard>();
		
		animationHandler = GetComponent<UIUnitIconAnimation>();
		
		// 1.4 is the resting scale that cancel_drag_drop restores; a drag enlarges the card to
		// 1.7.
		originalScale = new Vector3 (1.4f, 1.4f, 1f);
		
	}
	
	
	public void update_CD_bar(){
		// The ratio is capped at 1, so an affordable card shows an empty overlay.
		float cdVal = (playerLogic.ResourceAcc / cardCost);
		
		if(cdVal >= 1f){
			cdVal = 1f;
		}else if(cdVal < 1f){
			cooldownImage.gameObject.SetActive(true);
		}
		
		cooldownImage.fillAmount = 1f - cdVal;
	}

	public bool initialize_drag_drop(){
		if(cardAvailable && !UserData.gamePaused && !playerLogic.playerDropProcessActive){
			animationHandler.enabled = false;

			playerLogic.playerDropProcessActive = true;
			
			unitPrefab.transform.rotation = spawnPt.transform.rotation;
			
			transform.localScale = new Vector3(1.7f, 1.7f, 1f);
			
			successfulClick = true;
			
			dragProcessActive = true;

			return true;
		}
		playerLogic.playerDropProcessActive = true;
		
		return true;
	}
	
	
	/// <summary>
	/// Spawns directly at the given position, without the particle step that end_drag_drop uses.
	/// </summary>
	public void drop_unit(Vector3 position){
		spawnPt.spawn_unit(unitPrefab, position);
		
		playerLogic.remove_hand(gameObject);
		
		Destroy (gameObject);
	}

	public void confirm_unit_deployment(){
		SimpleAILogic.playerXDropPos.Add (unitPrefab.transform.position.x);
		Debug.Log ("Player deployed at " + unitPrefab.transform.position.x);
		spawnPt.spawn_unit(unitPrefab, unitPrefab.transform.position);

		playerLogic.remove_hand(gameObject);

		animationHandler.enabled = true;
		
		playerLogic.playerDropProcessActive = false;
		
		dragProcessActive = false;
		
		successfulClick = false;

		Destroy (gameObject);
	}
	
	public void end_drag_drop(){

		// Commits only when the click started the drag, the card is affordable, the pointer is off
		// the card, ground was hit and no commit has happened yet.
		if(successfulClick && cardAvailable && !dropCancel){
			if(dropValid && !dropConfirm){
				enabled = false;
				
				playerLogic.disable_drop_pos();

				scaleModifier.initialScale = transform.localScale;
				scaleModifier.targetScale = Vector3.zero;
				scaleModifier.start_scale_animation();

				// The real spawn point is mapped through the main camera's viewport into UI-camera
				// space, so the tracker sits over it on the UI.
				Vector3 spawningPos = spawnPt.get_actual_spawn_pt(unitPrefab.transform.position);

				Vector3 viewportPos = Camera.main.WorldToViewportPoint (spawningPos);
					
				unitSpawnPtTracker.transform.position = CombatInitializer.uiCamAcc.ViewportToWorldPoint(viewportPos);

				// Deployment is deferred; the particle behaviour calls confirm_unit_deployment
				// later.
				spawnParticle.GetComponent<CardSpawnParticleBehavior>().spawnActionFunc = confirm_unit_deployment;

				spawnParticle.gameObject.SetActive(true);

				// The particle, tracker and effect are moved out of this card's hierarchy so they
				// are not destroyed along with it.
				spawnParticle.transform.SetParent (null);

				unitSpawnPtTracker.transform.SetParent(transform.parent);

				unitPrefab.SetActive(false);

				transform.GetComponent<ParticleEffectInstantiator>().instantiate_particle_effect().transform.SetParent (transform.parent);

				dropConfirm = true;
			}else{
				cancel_drag_drop();
				
				animationHandler.enabled = true;
				
				playerLogic.playerDropProcessActive = false;
				
				dragProcessActive = false;
				
				playerLogic.disable_drop_pos();
				
				successfulClick = false;
			}
		}else{
			cancel_drag_drop();
			
			animationHandler.enabled = true;
			
			playerLogic.playerDropProcessActive = false;
			
			dragProcessActive = false;
			
			playerLogic.disable_drop_pos();
			
			successfulClick = false;
			
		}
		
	}
	
	public void cancel_drag_drop(){
		
		transform.localScale = new Vector3(1.4f, 1.4f, 1f);
		dragProcessActive = false;
		successfulClick = false;
		dropValid = false;
		unitPrefab.SetActive(false);
		playerLogic.disable_drop_pos();
	}
	
	void Update () {

		if (!dropConfirm) {
			// The unit's rarity is passed along with the cost to decide affordability.
			if (playerLogic.unit_placeable (cardCost, unitPrefab.GetComponent<CharacterBaseBehavior> ().unitData.myData.rarity)) {
				costOverflowDisplay.gameObject.SetActive (false);
				cardAvailable = true;
				//Initial popAnimation for the icon
				if (!expanding) {
					popAnimator.start_pop (gameObject, gameObject.transform.localScale, 1.1f, 0.5f);
					expanding = true;
				}

				cooldownImage.gameObject.SetActive (false);

				cardDisplayInfo.enable_card ();
			} else {
				cardAvailable = false;
				expanding = false;
				cardDisplayInfo.disable_card ();

				if (playerLogic.resourceRequired > 0) {
					update_CD_bar ();
				}
			}

			if (dragProcessActive) {
				if (successfulClick) {
					Ray tempRay = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit tempHit;

					int layerMask = 1 << LayerMask.NameToLayer ("Ground");

					if (Physics.Raycast (tempRay, out tempHit, 1000f, layerMask)) {
						// Hits on a collider named like the prefab are ignored, so the preview
						// does not land on itself.
						if (tempHit.collider.name != unitPrefab.name) {
							
							dropValid = true;

							unitPrefab.SetActive (true);

							playerLogic.enable_drop_pos ();

							unitPrefab.transform.SetParent (playerLogic.gameObject.transform.parent.parent);

							unitPrefab.transform.position = tempHit.point;

							playerLogic.update_drop_pos (tempHit.point);
						}
					}
				}
			}

			Vector3 screenPoint = CombatInitializer.uiCamAcc.ScreenToWorldPoint (Input.mousePosition);

			Bounds cardBounds = GetComponent<BoxCollider2D> ().bounds;

			// Only the pointer's height is tested, using the card's own x and z, so hovering
			// anywhere at the card's height hides the preview and marks the drop as cancelled.
			if (cardBounds.Contains (new Vector3 (transform.position.x, screenPoint.y, transform.position.z))) {
				dropCancel = true;
				unitPrefab.SetActive (false);
			} else {
				dropCancel = false;
			}
		}
		
	}
	
}
