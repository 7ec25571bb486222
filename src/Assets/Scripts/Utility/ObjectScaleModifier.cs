using UnityEngine;

//Changes its object's scale by scaleModifier each second (shards shrinking away), never below zero.
public class ObjectScaleModifier : MonoBehaviour
{
    public Vector3 scaleModifier;

    void Update()
    {
        Vector3 scale = transform.localScale + scaleModifier * Time.deltaTime;
        transform.localScale = new Vector3(Mathf.Max(scale.x, 0f), Mathf.Max(scale.y, 0f), Mathf.Max(scale.z, 0f));
    }
}
