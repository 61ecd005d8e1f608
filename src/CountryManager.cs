using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CountryManager : MonoBehaviour
{
    public List<CountryInfo> Countries;

    public CountryInfo selectedCountry1;
    public CountryInfo selectedCountry2;

    public static CountryManager Instance;

    private void Awake()
    {
        // The first instance survives scene loads; later copies destroy themselves.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            DestroyImmediate(gameObject);
        }

        // Runs on duplicates too, before their destruction finishes.
        LoadCountryFromPrefs();
        LoadAllColors();
    }

    void Start()
    {

    }
    public void SetSelectedCountry(string country, int i)
    {
        // An unknown name gives null, and p.name then throws.
        CountryInfo p = Countries.FirstOrDefault(x => x.name == country);

        if (i == 1)
        {
            selectedCountry1 = p;
            PlayerPrefs.SetString("CountryP1", p.name);
        }
        else
        {
            selectedCountry2 = p;
            PlayerPrefs.SetString("CountryP2", p.name);
        }

        MainMenuManager.Instance.UpdateFlags();
    }
    public CountryInfo GetRandomCountry()
    {
        // Throws if Countries is empty.
        return Countries[Random.Range(0, Countries.Count)];
    }
    public CountryInfo GetCountryByName(string name)
    {
        return Countries.FirstOrDefault(x => x.name == name);
    }
    public CountryInfo GetCountryByNameOrRand(string name)
    {
        CountryInfo c = Countries.FirstOrDefault(x => x.name == name);
        if (c != null)
            return c;
        return GetRandomCountry();
    }
    public void LoadCountries()
    {
        // Replaces the list with one entry per sprite in Resources/Flags, named after the sprite;
        // colours stay at their defaults.
        Sprite[] sprites = Resources.LoadAll<Sprite>("Flags");

        Countries.Clear();
        foreach (Sprite s in sprites)
        {
            CountryInfo c = new CountryInfo();
            c.name = s.name;
            c.sprite = s;
            Countries.Add(c);
        }
    }
    public void LoadCountryFromPrefs()
    {
        // A missing key returns an empty string, which then falls back to a random country.
        string p1 = PlayerPrefs.GetString("CountryP1");
        string p2 = PlayerPrefs.GetString("CountryP2");

        this.selectedCountry1 = GetCountryByNameOrRand(p1);
        this.selectedCountry2 = GetCountryByNameOrRand(p2);
    }

    public void LoadCountryColor(string country, int r, int g, int b, int r2, int g2, int b2, string cg1, string cg2)
    {
        CountryInfo cInfo = GetCountryByName(country);

        if (cInfo == null)
        {
            Debug.LogError(country + " not found");
            return;
        }

        // Takes 0..255 channel values and scales them to Unity's 0..1 range, e.g. 255 becomes 1.
        Color c = new Color(r / 255f, g / 255f, b / 255f);
        Color c2 = new Color(r2 / 255f, g2 / 255f, b2 / 255f);

        cInfo.ColorHome = c;
        cInfo.ColorAway = c2;

        cInfo.ColorHomeGroup = getColorGroupFromString(cg1);
        cInfo.ColorAwayGroup = getColorGroupFromString(cg2);



    }
    ColorGroup getColorGroupFromString(string colorgroup)
    {
        switch (colorgroup)
        {
            case "white":
                return ColorGroup.White;
            case "dark":
                return ColorGroup.Dark;
            case "blue":
                return ColorGroup.Blue;
            case "orange":
                return ColorGroup.Orange;
            case "red":
                return ColorGroup.Red;
            case "green":
                return ColorGroup.Green;
            // Unknown group names fall back to White.
            default:
                return ColorGroup.White;
        }
    }
    public void LoadAllColors()
    {
    }
}
