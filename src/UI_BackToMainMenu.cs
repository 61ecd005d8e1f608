/*
 * Click handler that asks the play manager to return to the menu.
 */
using UnityEngine;

public class UI_BackToMainMenu : MonoBehaviour {

	public void OnClick() {
		PlayManager.Instance.BackToMenu();
	}
}
