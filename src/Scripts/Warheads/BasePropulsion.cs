using UnityEngine;

//Flies a warhead to its target point: straight along its forward (linear), or in an arc that comes down on the point.
//A warhead that hits nothing is removed after lifeTime.
public class BasePropulsion : MonoBehaviour
{
    public bool isLinear = true;
    public float speed = 40f;
    public float arcHeight = 8f;
    public float lifeTime = 5f;

    private Vector3 startPos;
    private Vector3 targetPos;
    private float flightTime;
    private float timeTracker;
    private bool launched;

    public void initialize_propulsion(Vector3 target)
    {
        startPos = transform.position;
        targetPos = target;
        flightTime = Mathf.Max((targetPos - startPos).magnitude / speed, 0.1f);
        timeTracker = 0f;
        if (targetPos != startPos)
        {
            transform.rotation = Quaternion.LookRotation(targetPos - startPos);
        }
        launched = true;
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        if (!launched)
        {
            return;
        }
        timeTracker += Time.deltaTime;
        if (isLinear)
        {
            transform.position += transform.forward * speed * Time.deltaTime;
        }
        else
        {
            //Goes on past the point (and under the ground) once there, so ground-hit warheads always see it land.
            float t = timeTracker / flightTime;
            Vector3 newPos = startPos + (targetPos - startPos) * t;
            newPos.y += arcHeight * 4f * t * (1f - t);
            if (newPos != transform.position)
            {
                transform.rotation = Quaternion.LookRotation(newPos - transform.position);
            }
            transform.position = newPos;
        }
    }
}
