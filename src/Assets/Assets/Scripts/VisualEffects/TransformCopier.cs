using UnityEngine;

public class TransformCopier : MonoBehaviour {
    public Transform objToCopy; //The object this current instance will be copying from
    public bool copyScale;
    public bool copyLocation;
    public bool copyRotation;

    // Update is called once per frame
    void Update () {
        if (copyScale) { //Same scale as what is found on this variable
            transform.localScale = objToCopy.localScale;
        }
        if (copyLocation) {
            transform.position = objToCopy.position;
        }
        if (copyRotation) {
            transform.rotation = objToCopy.rotation;
        }
    }
}
