using UnityEngine;
using UnityEngine.UI;

public class ImageAnimation : MonoBehaviour {
    public Sprite[] spriteSequence; //array of sprites

    public float animationSpeed; //speed of animation

    float timeTracker;          //Tracker to see how far along the current sprite// has been played
    float frameTimeDelay;       //Time delay each fraem
    Image imageRef;             //reference to the image
    int curCtr;                 //Current sprite

	// Use this for initialization
	void Start ()
    {
        imageRef = gameObject.GetComponent<Image>();
        timeTracker = 1.0f / animationSpeed;
        frameTimeDelay = timeTracker;       //Tranfer over the value of the time delay
	}
	
	// Update is called once per frame
	void Update () {
        if (timeTracker <= 0)           //If the tracker is 0 or lower, then it's time to iterate to the next sprite
        {
            curCtr++;                   // increment counter
           if(curCtr >= spriteSequence.Length)      // If it exceeds or is equal to the index count
            {
                curCtr = 0;            // Reset
            }
            imageRef.sprite = spriteSequence[curCtr]; // Assign the current sprite
            timeTracker = frameTimeDelay;             // Reset the time tracker
        }

        timeTracker -= Time.deltaTime; //Time.deltaTime essentially measures how long it has been in seconds since the last frame
    }
}
