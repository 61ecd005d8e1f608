/*
 * Button handler that opens the SinglePlayer panel and selects single-player mode.
 */
using UnityEngine;

public class UI_QuickGame : MonoBehaviour {

    public void OnClick(){

        MainMenuManager.Instance.SwitchToPanel( "SinglePlayer", true );

        GameManager.Instance.gameType =  GameType.SinglePlayer;

    }
}
