/*
 * Builds a scrollable list of country entries at Start, one per country, under the grid object.
 * When an entry is clicked, its name is stored as the selected country for the menu's current
 * player, and the previous panel is shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_CountrySelect : MonoBehaviour {
	public GameObject CountryGrid;
	public GameObject CountryPrefab;
	public List<GameObject> uiCountries;
 
	public void BackClick() {
		MainMenuManager.Instance.ShowPreviousPanel();
	}

	// Use this for initialization
	public void Start () {
		GenerateCountryUI();
	}
	
	public void OnSelected(GameObject go) {
        // The object's name is the country name, because GenerateCountryUI names each entry after
        // its country.
        GameManager.Instance.countryManager.SetSelectedCountry(go.name, MainMenuManager.Instance.CurrentPlayer);
		MainMenuManager.Instance.ShowPreviousPanel();
	}
	
	void GenerateCountryUI() {
		// Replaces the list on each call, so entries from an earlier call are no longer tracked.
		uiCountries = new List<GameObject>();
		foreach (CountryInfo country in GameManager.Instance.countryManager.Countries) {
			var obj = (GameObject)Instantiate(CountryPrefab);
			obj.name = country.name;
			obj.transform.SetParent(CountryGrid.transform);
			// The scale is reset after parenting so the entry matches the grid's scale rather than
			// keeping a compensating one.
			obj.transform.localScale = Vector3.one;
			obj.GetComponentInChildren<Text>().text = country.name;
			// GetComponentsInChildren also returns an Image on the root first. The flag therefore
			// goes to the second Image in hierarchy order, and the prefab needs at least two.
			obj.GetComponentsInChildren<Image>()[1].sprite = country.sprite;
			uiCountries.Add(obj);
		}
		// Assumes 191.4 units per entry. For example, 10 countries give a grid height of 1914.
		var height = GameManager.Instance.countryManager.Countries.Count * 191.4f;

        RectTransform group = CountryGrid.transform as RectTransform;
        group.sizeDelta = new Vector2( group.sizeDelta.x, height);
	}
}
