using UnityEngine;

public class MailBoxIconDisplay : MonoBehaviour
{
    public GameObject iconDisplay;

    // Update is called once per frame
    void Update()
    {
        iconDisplay.SetActive(UserData.mailBoxData.Count > 0);
    }
}
