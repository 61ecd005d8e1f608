using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Persistent singleton holding the texts of every supported language, read from
/// Resources/Languages.txt, and the language in use.
/// </summary>
public class LanguageManager : MonoBehaviour
{
    public static LanguageManager Instance;

    public static event Action onLanguageChanged;

    public List<SupportedLanguage> supportedLangs;
    public SupportedLanguage currentLang;

    const string LanguagePrefsKey = "Language";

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
            return;
        }

        LoadLanguages();
        // A saved index out of range, as after a language was removed, falls back to the first.
        int saved = PlayerPrefs.GetInt(LanguagePrefsKey, 0);
        currentLang = saved < supportedLangs.Count ? supportedLangs[saved] : supportedLangs.FirstOrDefault();
    }

    /// <summary>
    /// Tab separated: the first line names the languages as the dropdown shows them; every other
    /// line is a key followed by its text in each of those languages.
    /// </summary>
    void LoadLanguages()
    {
        string[] lines = Resources.Load<TextAsset>("Languages").text
            .Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToArray();

        supportedLangs = lines[0].Split('\t').Select(n => new SupportedLanguage { translation = n }).ToList();
        foreach (string line in lines.Skip(1))
        {
            string[] cells = line.Split('\t');
            for (int i = 0; i < supportedLangs.Count && i + 1 < cells.Length; i++)
            {
                supportedLangs[i].texts[cells[0]] = cells[i + 1];
            }
        }
    }

    /// <summary>
    /// The current language's text for key, or the key itself where it has none.
    /// </summary>
    public static string GetS(string key)
    {
        string text;
        if (Instance != null && Instance.currentLang != null && Instance.currentLang.texts.TryGetValue(key, out text))
            return text;
        return key;
    }

    public static void SetLanguage(int index)
    {
        Instance.currentLang = Instance.supportedLangs[index];
        PlayerPrefs.SetInt(LanguagePrefsKey, index);

        if (onLanguageChanged != null)
            onLanguageChanged();
    }
}

/// <summary>
/// One language: its name as shown in the language list and its texts by key.
/// </summary>
[Serializable]
public class SupportedLanguage
{
    public string translation;
    public Dictionary<string, string> texts = new Dictionary<string, string>();
}
