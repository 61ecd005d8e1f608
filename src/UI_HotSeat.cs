/*
 * Button handler that opens the Hotseat panel and selects hotseat mode.
 */
using UnityEngine;

public class UI_HotSeat : MonoBehaviour {

    public void OnClick(){

        MainMenuManager.Instance.SwitchToPanel( "Hotseat", true );

        GameManager.Instance.gameType =  GameType.Hotseat;

    }
}
