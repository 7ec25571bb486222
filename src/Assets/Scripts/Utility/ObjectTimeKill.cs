using UnityEngine;

//Removes its object once timeBeforeDeath seconds have passed.
public class ObjectTimeKill : MonoBehaviour
{
    public float timeBeforeDeath;

    void Update()
    {
        timeBeforeDeath -= Time.deltaTime;
        if (timeBeforeDeath <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
