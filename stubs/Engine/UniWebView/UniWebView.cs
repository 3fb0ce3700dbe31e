// Stand-in for UniWebView (a web view plug-in, not on this machine): instead of showing the page
// it writes the address it would show.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    private string url;

    public void Load(string url)
    {
        this.url = url;
    }

    public bool Show()
    {
        Debug.Log("UniWebView shows " + url);
        return true;
    }

    public bool Hide()
    {
        return true;
    }
}
