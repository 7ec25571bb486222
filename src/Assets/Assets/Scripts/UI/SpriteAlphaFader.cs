using UnityEngine;

public class SpriteAlphaFader : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public float fadeRate;

    // Update is called once per frame
    void Update () {
        Color temp = spriteRenderer.color;
        temp.a -= (fadeRate * Time.deltaTime);

        spriteRenderer.color = temp;
	}
}
