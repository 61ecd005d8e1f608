/*
 * Answer handlers for a rating prompt: Yes opens the store page and saves RatedApp as 1, while No
 * saves 0.
 */
using UnityEngine;

public class UI_ButtonRateAsk : MonoBehaviour
{
    public void Yes()
    {
        Application.OpenURL("market://details?id=com.fendator.kickit");
        PlayerPrefs.SetInt("RatedApp", 1);
    }

    public void No()
    {
        PlayerPrefs.SetInt("RatedApp", 0);
    }

}
