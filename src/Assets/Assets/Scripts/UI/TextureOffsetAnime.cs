/*
 * Scrolls this mesh's texture downward, and scales its vertical tiling to the parent's z scale. A
 * parent z of 20 gives two repeats, so longer objects stretch the texture less.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TextureOffsetAnime : MonoBehaviour {
    private MeshRenderer meshRenderer;
    private Material mainMaterial;
    private float curOffsetVal;

    public float textureMoveSpeed;

    // Use this for initialization
	void Start () {
        meshRenderer = GetComponent<MeshRenderer>();
        // Reading .material gives this renderer its own material instance, so other objects
        // sharing the material are unaffected.
        mainMaterial = meshRenderer.material;
    }
	
	// Update is called once per frame
	void Update () {
        // Dividing by the parent's z scale keeps the scroll speed steady in world units as the
        // object lengthens.
        curOffsetVal += Time.deltaTime * textureMoveSpeed / transform.parent.localScale.z;
        if(curOffsetVal > 1) {
            curOffsetVal -= 1;
        }
        mainMaterial.mainTextureScale = new Vector2(1, transform.parent.localScale.z / 10);
        mainMaterial.mainTextureOffset = new Vector2(0, -curOffsetVal);
    }
}
