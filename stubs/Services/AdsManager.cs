// Stand-in for the ad service: shows no ad; it logs and counts each one it is asked to show.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    public int adsShown;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }
    }

    public void ShowAds()
    {
        adsShown++;
        Debug.Log("ADS: showing ad " + adsShown);
    }
}
