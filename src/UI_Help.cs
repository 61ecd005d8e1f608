/*
 * Steps through a set of help slides, one visible at a time. ShowHelp activates this object and
 * slide 0. NextSlide advances and closes help after the last slide, returning to the main menu
 * panel when a menu manager exists.
 */
using UnityEngine;

public class UI_Help : MonoBehaviour {

	public GameObject[] Slides;
	public int activeSlide;
	
	// Use this for initialization
	public void Start () {
	
	}
	
	public void ShowHelp() {
		gameObject.SetActive(true);
		HideSlides();
		activeSlide = 0;
		// Requires at least one slide.
		Slides[0].SetActive(true);		
	}
	public void CloseHelp() {
		HideSlides();
		gameObject.SetActive(false);
		
		if (MainMenuManager.Instance != null)	MainMenuManager.Instance.SwitchToMainPanel();
	}
	public void NextSlide() {
		// On the last slide, CloseHelp runs, and the lines below then reactivate that slide under
		// the now inactive object. ShowHelp hides it again next time.
		if(activeSlide + 1 < Slides.Length) activeSlide++;
		else CloseHelp();
		HideSlides();
		Slides[activeSlide].SetActive(true);
	}
	
	public void HideSlides() {
		foreach (var a in Slides) {
			a.SetActive(false);
		}
	}
}
