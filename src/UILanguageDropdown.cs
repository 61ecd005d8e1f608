/*
 * Fills a sibling Dropdown with each supported language's translation and selects the current
 * language. Later selections go to LanguageManager.SetLanguage as an index into supportedLangs, so
 * the option order must match that list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageDropdown: MonoBehaviour 
{
  
  private Dropdown myDropdown; 
  private UnityEngine.Events.UnityAction<int> changeDropdownAction;

  private void Awake()
  {
     myDropdown = this.gameObject.GetComponent<Dropdown>(); 
     myDropdown.ClearOptions();
    
  }

  private void Start()
  {
      LanguageManager lm = LanguageManager.Instance;
      foreach ( SupportedLanguage sl in lm.supportedLangs) 
      {
          Dropdown.OptionData d = new Dropdown.OptionData (sl.translation);
          myDropdown.options.Add (d);
      }

      //force refresh manually for first option
      myDropdown.value = -1;
      // Setting -1 first makes this a real change even when the index is 0, so the caption
      // refreshes. The listener is added only afterwards, so neither assignment calls SetLanguage.
      myDropdown.value = lm.supportedLangs.IndexOf (lm.currentLang);

      changeDropdownAction = ( int x ) => { dropdownValueChanged( x ); }; 

      myDropdown.onValueChanged.AddListener( changeDropdownAction );
  }

    private void dropdownValueChanged(int newvalue)
    {
        LanguageManager.SetLanguage(newvalue);
    }

}
