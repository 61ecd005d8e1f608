/*
 * Click handler that passes its own GameObject to the menu's country selector.
 */
using UnityEngine;

public class UI_CountryClick : MonoBehaviour {
	public void OnClick() {
		MainMenuManager.Instance.countrySelect.OnSelected(gameObject);
	}
}
