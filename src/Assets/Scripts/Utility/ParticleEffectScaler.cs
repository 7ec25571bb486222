using UnityEngine;

public class ParticleEffectScaler : MonoBehaviour 
{
    public ParticleSystem[] particleSystems;
    //for certain special effects, there might have to be an exception where the particle effect should be scaled by the parent object not the same
    //scale factor as their own gameobject local transform
    public Transform scaleReflection;

	// Use this for initialization
	void Start () 
    {
	    //loop through all particle systems, and scale accordingly with their initial start size property
        for(int i=0 ; i< particleSystems.Length; i++)
        {
            if(particleSystems[i] != null)
            {
                if (scaleReflection == null)
                    particleSystems[i].startSize *= transform.localScale.x;
                else
                    particleSystems[i].startSize *= scaleReflection.localScale.x;
            }
        }
	}
}
