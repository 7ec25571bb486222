/*
 * Runs one battle between player 1 and the AI side, which is stored as player 3, and holds the
 * lists that each side's live units are kept in. initialize_combat_script must run first. It sets
 * the static references, creates the lists, starts both BasePlayerLogic objects and spawns the
 * turrets from each holder through spawn_unit, which registers a unit with the side its spawn zone
 * matches and gives it the opposing list as targets. Update then steps through GameState: prep
 * runs player 1's logic until the hand is complete, combat ticks both logics, the units and the
 * generals and watches the generals' hp, and end plays the cheer and death animations. A coroutine
 * counts battleTimer down and, at zero, sets player 1's general hp to 0, which Update reads as a
 * loss.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CombatBaseScript : MonoBehaviour {

	/// <summary>
	/// Both statics are set in initialize_combat_script. StationaryTurret parents its death
	/// explosions under combatObj.
	/// </summary>
	public static GameObject combatObj;
	public static CombatBaseScript instance;

	public string environmentName;
	//Player Data----------------------------------------------------------
	//Player 1
	public BasePlayerLogic p1Logic;
	/// <summary>
	/// Filled by spawn_unit. Update drops entries once they report unitRemoveReady.
	/// </summary>
	private IList<CharacterBaseBehavior> player1List;
	public PlayerSpawnPt p1SpawnZone;
	[HideInInspector]
	public CharacterBaseBehavior p1General;
	public Color p1Color;


	//Player 2
	private List<CharacterBaseBehavior> player2List;
	/// <summary>
	/// Units spawned in this zone are only added to player2List; initialize_unit is not called for
	/// them.
	/// </summary>
	public PlayerSpawnPt p2SpawnZone;

	//Player 3
	public BasePlayerLogic p3Logic;
	/// <summary>
	/// The AI side's units. Player 1 units receive this list as their targets.
	/// </summary>
	public List<CharacterBaseBehavior> player3List;
	public PlayerSpawnPt p3SpawnZone;
	[HideInInspector]
	public CharacterBaseBehavior p3General;
	public Color p3Color;

	//Drop Table--------------------------------------------------------------
	[System.Serializable]
	public struct Droppable{
		public GameObject dropBox;
		public int dropChance;
	}

	//-------------------------------------------------------------------------------
	public static float battleTimer;

	public GameObject combatStatusUICam;
	public GameObject combatUI;
	public CombatResultScreen combatResultUI;
	public GameObject spawnEffect;

	/// <summary>
	/// Prefab cloned under each spawned unit while GameData.rangeDisplayActive is set.
	/// </summary>
	[HideInInspector]
	public GameObject rangeFinder;

	/// <summary>
	/// Update does nothing in DIALOGUE. COMBAT_PREP moves to COMBAT once the hand is complete, and
	/// COMBAT moves to COMBAT_END once either general's hp is at or below 0.
	/// </summary>
	public enum GameState{
		DIALOGUE,
		COMBAT_PREP,
		COMBAT,
		COMBAT_END,
	}

	public GameState currentGameState;

	public CombatFieldData myCurCombatField;

	public GameObject p1TurretHolder;
	public GameObject p3TurretHolder;

	//Tutorial
	[HideInInspector]
	public Combat1Tutorial tutorialSystem;

	/// <summary>
	/// While false, units and AI logic are not updated and the battle timer does not count down.
	/// </summary>
	[HideInInspector]
	public bool unitUpdateEnabled = true;

	/// <summary>
	/// Switched back on by Update as soon as player 1 has at least one unit on the field.
	/// </summary>
	[HideInInspector]
	public bool aiBehaviorEnabled = true;

	public IList<CharacterBaseBehavior> Player1List{
		get{
			return player1List;
		}
	}
	public List<CharacterBaseBehavior> Player2List{
		get{
			return player2List;
		}
	}
	public List<CharacterBaseBehavior> Player3List{
		get{
			return player3List;
		}
	}

	/// <summary>
	/// Only the lists of players 1 and 3 are covered.
	/// </summary>
	public void display_all_range(){
		for (int i = 0; i < player1List.Count; i++) {
			player1List [i].initialize_range_display ();
		}
		for(int i = 0; i < player3List.Count; i++){
			player3List [i].initialize_range_display ();
		}
	}
	//Spawns the unit on a specific location on the map
	public void spawn_unit(CharacterBaseBehavior character, int playerRef, bool showUnitSpawn){
		// playerRef 2 maps to the AI zone p3SpawnZone, not p2SpawnZone. Any other value spawns
		// nothing.
		if (playerRef == 1) {
			spawn_unit (character, p1SpawnZone, showUnitSpawn);
		} else if(playerRef == 2){
			spawn_unit (character, p3SpawnZone, showUnitSpawn);
		}
	}
	public void spawn_unit(CharacterBaseBehavior character, PlayerSpawnPt playerSpawnZone, bool showUnitSpawn){
		if(showUnitSpawn){
			Instantiate (spawnEffect, character.transform.position, spawnEffect.transform.rotation);
		}
		// Half the width of this object's collider on x plus 4; for example, extents.x of 10 gives
		// 14.
		character.generalRangeFinder = GetComponent<Collider> ().bounds.extents.x + 4;

		// Stays at (0,0,0,0) when the unit has no effect_glowplane child.
		Color rangeFinderColor = new Color ();

		// The zone decides the side. Any zone other than p1SpawnZone or p2SpawnZone is treated as
		// the AI side.
		if (playerSpawnZone == p1SpawnZone) {
			player1List.Add (character);
			// Player 1 units target the AI list and get p1Logic as their own logic and p3Logic as
			// the enemy's.
			character.initialize_unit (this, player3List, p1Logic, p3Logic);
			// The look target keeps the unit's own x and z and takes only the y of the enemy spawn
			// zone.
			character.transform.LookAt (new Vector3 (character.transform.position.x, p3SpawnZone.transform.position.y, character.transform.position.z));
			// Holds the enemy general, so p3General must be set before player 1 units spawn.
			character.generalUnit = p3General;
			Transform effectGlow = character.transform.FindChild ("effect_glowplane");
			if (effectGlow != null) {
				Renderer characterGlow = character.transform.FindChild ("effect_glowplane").GetComponent<Renderer> ();
				characterGlow.material.SetColor ("_TintColor", p1Color);
				rangeFinderColor = p1Color;
			}
			character.playerOwner = (int)GameData.playerType.PLAYER1;
			character.isPlayerUnit = true;
		} else if (playerSpawnZone == p2SpawnZone) {
			player2List.Add (character);
		} else {
			player3List.Add (character);
			character.initialize_unit (this, player1List, p3Logic, p1Logic);
			character.transform.LookAt (new Vector3 (character.transform.position.x, p1SpawnZone.transform.position.y, character.transform.position.z));
			character.generalUnit = p1General;
			Transform effectGlow = character.transform.FindChild ("effect_glowplane");
			if (effectGlow != null) {
				Renderer characterGlow = effectGlow.GetComponent<Renderer> ();
				characterGlow.material.SetColor ("_TintColor", p3Color);
				rangeFinderColor = p3Color;
			}
			character.playerOwner = (int)GameData.playerType.AI;
			character.isPlayerUnit = false;
		}
		if (GameData.rangeDisplayActive) {
			GameObject rangeDisplayObj = Instantiate (rangeFinder, character.transform.position, Quaternion.identity);
			// The ring clone starts fully transparent.
			rangeFinderColor.a = 0;
			rangeDisplayObj.GetComponent<Renderer> ().material.SetColor ("_TintColor", rangeFinderColor);
			// Scaled by combatData.range, so initialize_unit must have set range before this
			// point.
			rangeDisplayObj.transform.localScale *= character.combatData.range;
			rangeDisplayObj.transform.parent = character.transform;
			character.rangeDisplay = rangeDisplayObj.GetComponent<TextureAlphaModifier> ();
		}
		// The component is disabled so Unity stops calling its Update; this script drives it
		// through update_unit instead.
		character.GetComponent<CharacterController> ().enabled = true;
		character.enabled = false;
	}
	/// <summary>
	/// Zones other than p1SpawnZone and p3SpawnZone are ignored. The general must have an
	/// effect_glowplane child and is reparented to this object's parent.
	/// </summary>
	public void set_general(BaseGeneral generalUnit, PlayerSpawnPt spawnZone){
		if (spawnZone == p1SpawnZone) {
			p1General = generalUnit;
			generalUnit.playerOwner = (int)GameData.playerType.PLAYER1;
			generalUnit.initialize_unit (this, player3List, p1Logic, p3Logic);
			Renderer glowEffect = generalUnit.transform.FindChild ("effect_glowplane").GetComponent<Renderer> ();
			glowEffect.material.SetColor ("_TintColor", p1Color);
			generalUnit.gameObject.transform.SetParent (transform.parent);
		} else if(spawnZone == p3SpawnZone){			
			p3General = generalUnit;
			generalUnit.playerOwner = (int)GameData.playerType.AI;
			generalUnit.initialize_unit (this, player1List, p3Logic, p1Logic);
			Renderer glowEffect = generalUnit.transform.FindChild ("effect_glowplane").GetComponent<Renderer> ();
			glowEffect.material.SetColor ("_TintColor", p3Color);
			generalUnit.gameObject.transform.SetParent (transform.parent);
		}
	}

	public void initialize_turret_data(GameObject turretHolder, BasePlayerLogic playerTurretHolder){

		// Walks backwards because each child is unparented at the end of the loop, which shrinks
		// childCount; iterating upwards would skip children.
		for (int i = turretHolder.transform.childCount - 1; i >= 0; i--) {
			CharacterBaseBehavior characterReference = turretHolder.transform.GetChild (i).GetComponent<CharacterBaseBehavior> ();
			if (characterReference == null) {
				// A child without CharacterBaseBehavior is taken as a TurretPlacer, which creates
				// the actual turret.
				characterReference = turretHolder.transform.GetChild (i).GetComponent<TurretPlacer> ().initialize_turret_start ().GetComponent<CharacterBaseBehavior>();
			}
			// The AI side sets the level on a StationaryTurret or otherwise a MinePlacement, taken
			// from p3General's level; the player side expects a StationaryTurret. Both generals
			// must therefore be set before this runs.
			if (playerTurretHolder == p3Logic) {
				StationaryTurret characterTurretReferenc = characterReference.gameObject.GetComponent<StationaryTurret> ();
				MinePlacement characterMineReference = characterReference.gameObject.GetComponent<MinePlacement> ();
				if (characterTurretReferenc != null) {
					characterReference.gameObject.GetComponent<StationaryTurret> ().level = p3General.myLevel;
				} else {
					characterMineReference.level = p3General.myLevel;
				}
				// Spawned without the spawn effect, then given an hp bar.
				spawn_unit (characterReference, p3SpawnZone, false);
				p3Logic.set_hp_bar (characterReference.gameObject);
			}
			if (playerTurretHolder == p1Logic) {
				characterReference.gameObject.GetComponent<StationaryTurret> ().level = p1General.myLevel;
				spawn_unit (characterReference, p1SpawnZone, false);
				p1Logic.set_hp_bar (characterReference.gameObject);
			}
			characterReference.transform.parent = null;
		}
	}
	/// <summary>
	/// Makes sure defeat_battle_trigger is started only once per battle.
	/// </summary>
	private bool timerStarted = false;
	public void initialize_combat_script(){
		// The battle lasts 300 seconds unless cut short.
		battleTimer = 300f;
		combatObj = this.gameObject;
		instance = this;
		player1List = new List<CharacterBaseBehavior> ();
		player2List = new List<CharacterBaseBehavior> ();
		player3List = new List<CharacterBaseBehavior> ();
		p1Logic.initialize_player_logic ();
		initialize_turret_data (p1TurretHolder, p1Logic);

		p3Logic.initialize_player_logic ();
		initialize_turret_data (p3TurretHolder, p3Logic);
		currentGameState = GameState.COMBAT_PREP;
		UserData.gamePaused = false;

		int mapIndex = UserData.tileClearList.FindIndex (x => x.mapID == GameData.curTileID);
	}

	private bool playerDefeated;

	/// <summary>
	/// Nothing runs while the game is paused.
	/// </summary>
	void Update(){
		if (!UserData.gamePaused) {
			if (currentGameState == GameState.DIALOGUE) {
			} else if (currentGameState == GameState.COMBAT_PREP) { //Player is preparing the battle
				p1Logic.run_player_logic ();
				if (p1Logic.check_hand_complete ()) {
					
					currentGameState = GameState.COMBAT;
				}
			} else if (currentGameState == GameState.COMBAT) {
				if (!timerStarted) {
					timerStarted = true;
					StartCoroutine (defeat_battle_trigger ());
				}
				// Resource updates are switched on for both sides on every combat frame.
				p1Logic.resourceUpdateEnabled = true;
				p3Logic.resourceUpdateEnabled = true;
				p1Logic.run_player_logic ();

				if (player1List.Count > 0 && ! aiBehaviorEnabled) {
					aiBehaviorEnabled = true;
					p1Logic.resourceUpdateEnabled = true;
					p3Logic.resourceUpdateEnabled = true;
				}
				if (unitUpdateEnabled && aiBehaviorEnabled) {
					p3Logic.run_player_logic ();
				}

				// After RemoveAt, i is decremented so the element that shifted into slot i is not
				// skipped.
				for (int i = 0; i < player1List.Count; i++) {
					if (!player1List [i].unitRemoveReady && player1List [i] != null) {
						if (unitUpdateEnabled && player1List [i].unit_update_ready ()) {
							player1List [i].update_unit ();
						}
					} else {//if the unit was removed, remove it from the list
						player1List.RemoveAt (i);
						i--;
					}
				}
				for (int i = 0; i < player2List.Count; i++) {
				}
				for (int i = 0; i < player3List.Count; i++) {
					if (!player3List [i].unitRemoveReady && player3List [i] != null) {
						if (unitUpdateEnabled && player3List [i].unit_update_ready ()) {
							player3List [i].update_unit ();
						}
					} else {//if the unit was removed, remove it from the list
						player3List.RemoveAt (i);
						i--;
					}
				}

				// Generals are not in the unit lists, so they are ticked separately.
				p1General.update_unit ();
				p3General.update_unit ();
				//If player has no hands left and no field characters then the battle timer is cut short
				if (!playerDefeated && p1Logic.CurDeckHand == 0 && player1List.Count == 0) {
					playerDefeated = true;
					if (battleTimer > 5f) {
						battleTimer = 5f;
					}
				}
				// If both generals fall in the same frame, the AI check runs second, so result.win
				// ends up true.
				if (p1General.combatData.hp <= 0 || p3General.combatData.hp <= 0) {
					CombatResultScreen.CombatResultData result = new CombatResultScreen.CombatResultData ();
					combatUI.SetActive (false);
					combatStatusUICam.SetActive (false);
					currentGameState = GameState.COMBAT_END;

					if (p1General.combatData.hp <= 0) {
						p1General.GetComponent<Animation> ().Play ("death");
						result.win = false;
						for(int i = 0; i < player3List.Count; i++){
							player3List [i].enabled = false;
						}
						for(int i = 0; i < player1List.Count; i++){
							player1List[i].enabled = false;
						}
					}

					if (p3General.combatData.hp <= 0) {
						p3General.GetComponent<Animation> ().Play ("death");
						result.win = true;
						for(int i = 0; i < player3List.Count; i++){
							player3List [i].enabled = false;
						}
						for(int i = 0; i < player1List.Count; i++){
							player1List[i].enabled = false;
						}
					}
					// Stops the countdown coroutine and any others on this component before the
					// delayed result starts.
					StopAllCoroutines ();
					StartCoroutine (end_battle_delay_trigger (2f, result));

				}
			} else if (currentGameState == GameState.COMBAT_END) {
				// The AI general being down takes precedence. The winners cheer and the losers
				// play death, each only if that clip exists on the unit.
				if (p3General.combatData.hp <= 0) {
					for (int i = 0; i < player1List.Count; i++) {
						if (player1List [i] != null && player1List [i].GetComponent<Animation> () != null) {
							if (player1List [i].GetComponent<Animation> () ["cheer"]) {
								player1List [i].GetComponent<Animation> ().Play ("cheer");
							}
						}
					}
					for (int i = 0; i < player3List.Count; i++) {
						if (player3List [i] != null && player3List [i].GetComponent<Animation> () != null) {
							if (player3List [i].GetComponent<Animation> () ["death"]) {
								player3List [i].GetComponent<Animation> ().Play ("death");
							}
						}
					}
				} else if (p1General.combatData.hp <= 0) {
					for (int i = 0; i < player3List.Count; i++) {
						if (player3List [i] != null && player3List [i].GetComponent<Animation> () != null) {
							if (player3List [i].GetComponent<Animation> () ["cheer"]) {
								player3List [i].GetComponent<Animation> ().Play ("cheer");
							}
						}
					}
					for (int i = 0; i < player1List.Count; i++) {
						if (player1List [i] != null && player1List [i].GetComponent<Animation> () != null) {
							if (player1List [i].GetComponent<Animation> () ["death"]) {
								player1List [i].GetComponent<Animation> ().Play ("death");
								player1List [i].enabled = true;
							}
						}
					}

				}
			}
		}
	}

	/// <summary>
	/// The inner loop counts down only while the game is unpaused and unit updates are enabled;
	/// otherwise the outer loop just waits frame by frame.
	/// </summary>
	private IEnumerator defeat_battle_trigger(){
		while(battleTimer > 0){
			while(!UserData.gamePaused && unitUpdateEnabled && battleTimer > 0){
				battleTimer -= Time.deltaTime;
				yield return null;
			}
			yield return null;
		}
		p1General.combatData.hp = 0;
	}

	/// <summary>
	/// Waits timer seconds of scaled Time.time before showing the result screen. In auto test mode
	/// it skips the screen, destroys the parent object and cleans up instead.
	/// </summary>
	private IEnumerator end_battle_delay_trigger(float timer, CombatResultScreen.CombatResultData combatResult){
		if (!CombatInitializer.autoTestMode) {
			float timeTracker = Time.time + timer;
			while (timeTracker > Time.time) {
				yield return null;
			}
			combatResultUI.combatBaseScript = this;
			combatResultUI.gameObject.SetActive (true);
			combatResultUI.receive_combat_result (combatResult);
		} else {
			Destroy (transform.parent.gameObject);
			clean_up_combat ();
		}
	}
	/// <summary>
	/// Destroys the units of players 1 and 3, both generals, and every BaseWarhead and
	/// ParticleObjectIndicator in the scene. The null checks skip entries whose objects are already
	/// destroyed.
	/// </summary>
	public void clean_up_combat(){
		for (int i = 0; i < player1List.Count; i++) {
			if (player1List [i] != null) {
				Destroy (player1List [i].gameObject);
			}
		}
		for (int i = 0; i < player3List.Count; i++) {
			if (player3List [i] != null) {
				Destroy (player3List [i].gameObject);
			}
		}
		Destroy (p1General.gameObject);
		Destroy (p3General.gameObject);
		BaseWarhead[] warheadList = FindObjectsOfType<BaseWarhead> ();
		ParticleObjectIndicator[] particleObjIndicator = FindObjectsOfType<ParticleObjectIndicator> ();
		for (int i = 0; i < warheadList.Length; i++) {
			Destroy (warheadList [i].gameObject);
		}
		for (int i = 0; i < particleObjIndicator.Length; i++) {
			Destroy (particleObjIndicator [i].gameObject);
		}
	}
}
