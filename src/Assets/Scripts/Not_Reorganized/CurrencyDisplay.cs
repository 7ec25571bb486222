/*
 * Shows one UserData resource on an optional bar and a text label, easing the shown number toward
 * the stored value. Each frame, Update calls update_currency, which picks the tracker by
 * myResource and passes it to update_display. That method sets the target, steps the shown count,
 * then writes the bar and the text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResourceDisplay : MonoBehaviour {

	public enum ResourceType{
		OIL,
		METAL,
		CURRENCY,
		GEM
	}

	public ResourceDisplay.ResourceType myResource;
	public CustomBarModifier resourceBar;
	public Text resourceDisplay;
	public EasyFontTextMesh specialTextDis;
	public TextMeshProUGUI TMPro_Text;
	private int targetResourceCount;
	private int curResourceCount;
	public GameObject resourceGainBtn;
	private float lastUpdated;

	void adjust_cur_resource_count(){
		if (lastUpdated < Time.time) {
			if (curResourceCount < targetResourceCount) {
				// The step is 1 plus a truncated tenth of the gap, so going from 0 toward 100
				// shows 0, 11, 20, 29 and so on. The clamp stops it at the target.
				curResourceCount += 1 + (int)((targetResourceCount - curResourceCount) * .1f);
				if (curResourceCount > targetResourceCount) {
					curResourceCount = targetResourceCount;
				}
			}

			if (curResourceCount > targetResourceCount) {
				curResourceCount -= 1 + (int)(Mathf.Abs (targetResourceCount - curResourceCount) * .1f);
				if (curResourceCount < targetResourceCount) {
					curResourceCount = targetResourceCount;
				}
			}
			// Steps at most about once per 0.01 seconds of game time, so on faster frames the
			// count holds.
			lastUpdated = Time.time + .01f;
		}
	}

	void update_display(UserData.ResourceTracker myResource){
		targetResourceCount = myResource.curResourceCount;
		int maxResource = myResource.maxResourceCount;
		adjust_cur_resource_count ();

		float barPercent;
		// A max of zero or less gives an empty bar instead of dividing by it.
		if (maxResource > 0) {
			barPercent = 1f * curResourceCount / maxResource;
		} else {
			barPercent = 0;
		}

		if (resourceBar != null) {
			resourceBar.update_bar (barPercent);
		}

		// Writes to the first label that is set: TextMeshPro, then UI Text, then specialTextDis. A
		// max of zero shows the count alone.
		if (maxResource != 0) {
			if (TMPro_Text != null) {
				TMPro_Text.text = curResourceCount.ToString () + "/" + maxResource.ToString ();
			} else if (resourceDisplay != null) {
				resourceDisplay.text = curResourceCount.ToString () + "/" + maxResource.ToString ();
			} else {
				specialTextDis.Text = curResourceCount.ToString () + "/" + maxResource.ToString ();
			}
		} else {
			if (TMPro_Text != null) {
				TMPro_Text.text = curResourceCount.ToString ();
			} else if (resourceDisplay != null) {
				resourceDisplay.text = curResourceCount.ToString ();
			} else {
				specialTextDis.Text = curResourceCount.ToString ();
			}
		}
	}

	public void update_currency(){
		if (myResource == ResourceType.OIL) {
			update_display (UserData.oil);
		} else if (myResource == ResourceType.METAL) {
			update_display (UserData.metal);
		} else if (myResource == ResourceType.CURRENCY) {
			update_display (UserData.currency);
		} else if (myResource == ResourceType.GEM) {
			update_display (UserData.cores);
			// Only the gem display shows or hides its gain button, following
			// OVMenuGroupActivator.activateShop.
			resourceGainBtn.gameObject.SetActive (OVMenuGroupActivator.activateShop);
		}
	}

	void Update(){
		update_currency ();
	}

}
