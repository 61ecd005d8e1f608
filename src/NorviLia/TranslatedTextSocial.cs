/*
 * Fills a sibling UI Text with the LanguageManagerSocial translation of key, on Start and again
 * whenever the object is re-enabled, and swaps in the manager's font unless either side opts for a
 * custom font.
 */
using UnityEngine;

namespace NorviLia
{
	[RequireComponent( typeof( UnityEngine.UI.Text ) )]
	public class TranslatedTextSocial : MonoBehaviour
	{
		
		public string key;
		public bool UseCustomFont;

		private UnityEngine.UI.Text text;

		/// <summary>
		/// Unity runs OnEnable before Start, while text is still unassigned, so this flag turns
		/// that first call into a no-op.
		/// </summary>
		private bool skipEnable = true;

		void Start()
		{
			text = GetComponent<UnityEngine.UI.Text>();
			UpdateText();
			skipEnable = false;
		}

		void OnEnable()
		{
			if( skipEnable )
			{
				return;
			}

			UpdateText();
		}

		public void UpdateText()
		{
			if( !LanguageManagerSocial.instance.UseCustomFont && !UseCustomFont )
			{
				text.font = LanguageManagerSocial.instance.GetFont();
			}
			text.text = LanguageManagerSocial.instance.Get( key );
		}
	}
}
