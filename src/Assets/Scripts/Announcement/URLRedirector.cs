using UnityEngine;

//Opens an announcement's link; open_url is wired to the entry's button.
public class URLRedirector : MonoBehaviour
{
    public string urlLink;

    public void open_url()
    {
        if (!string.IsNullOrEmpty(urlLink))
        {
            Application.OpenURL(urlLink);
        }
    }
}
