// Stand-in for the social plug-in's classes that are not in the project: SocialSystem (rating feedback)
// and LanguageManagerSocial (texts for its labels, handed on to the project's LanguageManager).
using UnityEngine;

namespace NorviLia
{
    public class SocialSystem : MonoBehaviour
    {
        public static SocialSystem Instance;

        public int positiveFeedbackCount;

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

        /// <summary>Records the feedback and sends the player to the store page to rate.</summary>
        public void PositiveFeedback()
        {
            positiveFeedbackCount++;
            Application.OpenURL(GameLinks.GooglePlayStore);
        }
    }

    public class LanguageManagerSocial
    {
        public static readonly LanguageManagerSocial instance = new LanguageManagerSocial();

        public bool UseCustomFont;

        readonly Font font = new Font { name = "Arial" };

        public Font GetFont()
        {
            return font;
        }

        public string Get(string key)
        {
            return LanguageManager.GetS(key);
        }
    }
}
