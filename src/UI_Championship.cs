/*
 * Click handler that opens the Championship panel and sets the game type to championship.
 */
using UnityEngine;

public class UI_Championship : MonoBehaviour {

	public void OnClick() {
		MainMenuManager.Instance.SwitchToPanel("Championship", true);
		GameManager.Instance.gameType = GameType.Championship;
	}
}
