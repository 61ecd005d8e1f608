/*
 * Button handler that switches the main menu to the PlayMode panel.
 */
using UnityEngine;

public class UI_PlayMain : MonoBehaviour {


    public void OnClick()
    {
        MainMenuManager.Instance.SwitchToPanel( "PlayMode", true );
    }
}
