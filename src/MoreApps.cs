/*
 * Opens the Google Play developer page in the browser when a button calls OnClick, building the
 * link from a URL-escaped publisher ID.
 */
using UnityEngine;

public class MoreApps : MonoBehaviour {

    //more apps button
    public void OnClick()
    {
        Application.OpenURL(UrlWithPublisherID);
    }
  
    private string UrlWithPublisherID
    {
        get
        {
            return "https://play.google.com/store/apps/developer?id=" + PublisherID;
        }
    }

    private string PublisherID
    {
        get
        {
            // Escaping turns spaces into URL-safe characters so the query string stays valid.
            return WWW.EscapeURL("Renrinix Apps");
        }
    }
}
