/*
 * Keeps the list of countries, each player's chosen country and the kit colour table for the whole
 * game. Awake first rebuilds the list from the sprites in the "Flags" resources folder. It then
 * restores both selections from PlayerPrefs, falling back to a random country, and finally
 * attaches colours from a fixed table. That order matters: LoadCountryColor finds countries by
 * name, so colours can only attach after LoadCountries has created the entries. SetSelectedCountry
 * saves a choice back to PlayerPrefs and refreshes the main menu flags, and GetTeamColors decides
 * which kit each side wears.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CountryManager : MonoBehaviour
{
    public List<CountryInfo> Countries;

    public CountryInfo selectedCountry1;
    public CountryInfo selectedCountry2;

    /// <summary>
    /// Set by the first CountryManager to wake; that object is kept across scene loads and later
    /// copies destroy their own GameObject.
    /// </summary>
    public static CountryManager Instance;

    private void Awake()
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

        // Colours must load last, because LoadCountries clears the list and replaces every entry
        // with a new CountryInfo.
        LoadCountries();
        LoadCountryFromPrefs();
        LoadAllColors();
    }

    void Start()
    {

    }
    /// <summary>
    /// Any i other than 1 selects player 2; the chosen name is stored under "CountryP1" or
    /// "CountryP2" for LoadCountryFromPrefs.
    /// </summary>
    public void SetSelectedCountry(string country, int i)
    {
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
        // Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
        // Count - 1.
        return Countries[Random.Range(0, Countries.Count)];
    }
    public CountryInfo GetCountryByName(string name)
    {
        return Countries.FirstOrDefault(x => x.name == name);
    }
    /// <summary>
    /// Used when restoring selections, so a saved name that matches no flag sprite still yields a
    /// valid country.
    /// </summary>
    public CountryInfo GetCountryByNameOrRand(string name)
    {
        CountryInfo c = Countries.FirstOrDefault(x => x.name == name);
        if (c != null)
            return c;
        return GetRandomCountry();
    }
    public void LoadCountries()
    {
        // Each sprite's name becomes the country name, so the names used in LoadAllColors must
        // match the sprite names exactly, including case.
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
        string p1 = PlayerPrefs.GetString("CountryP1");
        string p2 = PlayerPrefs.GetString("CountryP2");

        this.selectedCountry1 = GetCountryByNameOrRand(p1);
        this.selectedCountry2 = GetCountryByNameOrRand(p2);
    }

    /// <summary>
    /// An unknown country only logs an error and changes nothing; otherwise both colours and both
    /// groups are overwritten.
    /// </summary>
    public void LoadCountryColor(string country, int r, int g, int b, int r2, int g2, int b2, string cg1, string cg2)
    {
        CountryInfo cInfo = GetCountryByName(country);

        if (cInfo == null)
        {
            Debug.LogError(country + " not found");
            return;
        }

        // Converts 0–255 components to Unity's 0–1 range, e.g. 117 / 255 ≈ 0.459; alpha is left at
        // 1.
        Color c = new Color(r / 255f, g / 255f, b / 255f);
        Color c2 = new Color(r2 / 255f, g2 / 255f, b2 / 255f);

        cInfo.ColorHome = c;
        cInfo.ColorAway = c2;

        cInfo.ColorHomeGroup = getColorGroupFromString(cg1);
        cInfo.ColorAwayGroup = getColorGroupFromString(cg2);



    }
    /// <summary>
    /// Matching is exact and case-sensitive; any string not listed, including "White", falls back
    /// to ColorGroup.White.
    /// </summary>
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
            default:
                return ColorGroup.White;
        }
    }
    /// <summary>
    /// Home and away kit colours with their colour groups, which decide when player 2 changes kit.
    /// </summary>
    public void LoadAllColors()
    {
        // A country whose flag sprite is missing only logs an error here, and a flag not listed
        // keeps its default colour fields.
        LoadCountryColor("Argentina", 117, 170, 219, 25, 35, 80, "blue", "dark");
        LoadCountryColor("Brazil", 254, 221, 0, 0, 61, 165, "orange", "blue");
        LoadCountryColor("England", 255, 255, 255, 200, 16, 46, "white", "red");
        LoadCountryColor("France", 0, 35, 149, 255, 255, 255, "blue", "white");
        LoadCountryColor("Germany", 255, 255, 255, 30, 30, 30, "white", "dark");
        LoadCountryColor("Italy", 0, 102, 204, 255, 255, 255, "blue", "white");
        LoadCountryColor("Netherlands", 255, 102, 0, 0, 32, 91, "orange", "dark");
        LoadCountryColor("Spain", 198, 11, 30, 255, 255, 255, "red", "white");
    }

    /// <summary>
    /// Player 1 wears its home colour; player 2 its home colour unless that clashes with player 1's
    /// colour group, then its away colour. A country not known yet (online, before the players are
    /// in) draws white.
    /// </summary>
    public static void GetTeamColors(CountryInfo country1, CountryInfo country2, out Color color1, out Color color2)
    {
        color1 = country1 != null ? country1.ColorHome : Color.white;
        color2 = Color.white;
        if (country2 == null)
            return;

        // Only the two home groups are compared, e.g. France (blue) against Italy (blue) clash, so
        // Italy wears white; player 2's away colour is never checked against player 1.
        bool clash = country1 != null && country1.ColorHomeGroup == country2.ColorHomeGroup;
        color2 = clash ? country2.ColorAway : country2.ColorHome;
    }
}
