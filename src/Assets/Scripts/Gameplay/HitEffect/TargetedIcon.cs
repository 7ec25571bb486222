using UnityEngine;

//A marker that follows a unit for a while (the target picked by a TargetUnit hit, and the units sent at it).
public class TargetedIcon : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, 6f, 0f);
    public float duration = 1.5f;
    private GameObject target;

    public void initialize_indicator(GameObject targetObj)
    {
        target = targetObj;
        transform.position = target.transform.position + offset;
    }

    void Update()
    {
        duration -= Time.deltaTime;
        if (target == null || duration <= 0f)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = target.transform.position + offset;
    }
}
