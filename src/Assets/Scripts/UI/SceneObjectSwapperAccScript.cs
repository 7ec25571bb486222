/*
 * Forwards each screen-change request to UIScreenSwapper and, for most screens, logs the new
 * screen name to analytics. Buttons in the scene presumably call these methods. The research
 * switch logs nothing, and loading_screen_switch only shows or hides the swapper's loading screen.
 */
using UnityEngine;

public class SceneObjectSwapperAccScript : MonoBehaviour {

	public UIScreenSwapper uiScreenSwapper;

	public void switch_to_army_scene () {
		uiScreenSwapper.initialize_army_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Army Screen");
	}
	public void switch_to_rmtScene (string windowOpt) {
		uiScreenSwapper.initialize_rmt_scene_swap(windowOpt);
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("RMT Screen");
	}
	public void switch_to_ov_screen () {
		uiScreenSwapper.initialize_ov_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Overworld Screen");
	}
	public void switch_to_factory_const () {
		uiScreenSwapper.initialize_factconst_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Factory Screen");
	}
	public void switch_to_combat_scene () {
		uiScreenSwapper.initialize_combat_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Combat Screen");
	}
	/// <summary>
	/// The three integers are passed through unchanged to the upgrade swap.
	/// </summary>
	public void switch_to_upgrade (int deckCtr, int cardCtr, int prev) {
		uiScreenSwapper.initialize_upgrade_scene_swap(deckCtr, cardCtr, prev);
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Upgrade Screen");
	}
	public void switch_to_collection () {
		uiScreenSwapper.initialize_collection_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Collection Screen");
	}
	public void switch_to_recycle () {
		uiScreenSwapper.initialize_recycle_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Recycle Screen");
	}
	public void loading_screen_switch (bool val) {
		uiScreenSwapper.loadingScreen.gameObject.SetActive(val);
	}
	public void switch_to_friend_scene() {
		uiScreenSwapper.initialize_friend_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Friend Screen");
	}
	public void switch_to_scouting_scene() {
		uiScreenSwapper.initialize_scouting_scene_swap();
        AnalyticsScript.CurrentInstance.GALogCurrentScreen("Scouting Screen");
	}
	public void switch_to_research_scene() {
		uiScreenSwapper.initialize_research_scene_swap();
	}
}
