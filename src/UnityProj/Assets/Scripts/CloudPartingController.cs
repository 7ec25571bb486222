/*
 * On Start, enables the TransformModifier and ObjectTimeKill components on four cloud layers. If
 * the static cloudParted flag is set, it destroys its own GameObject instead.
 */
using UnityEngine;

public class CloudPartingController : MonoBehaviour {

	/// <summary>
	/// Static, so every instance shares this flag and it keeps its value across scene loads.
	/// </summary>
	static bool cloudParted = false;
	public TransformModifier cloudLayer1;
	public TransformModifier cloudLayer2;
	public TransformModifier cloudLayer3;
	public TransformModifier cloudLayer4;
	// Use this for initialization
	void Start () {
		if (!cloudParted)
		{
			cloudLayer1.enabled = true;
			cloudLayer1.GetComponent<ObjectTimeKill>().enabled = true;
			
			cloudLayer2.enabled = true;
			cloudLayer2.GetComponent<ObjectTimeKill>().enabled = true;
			
			cloudLayer3.enabled = true;
			cloudLayer3.GetComponent<ObjectTimeKill>().enabled = true;
			
			cloudLayer4.enabled = true;
			cloudLayer4.GetComponent<ObjectTimeKill>().enabled = true;
		}
		else
		{
			Destroy(this.gameObject);
		}

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
