/*
 * Click handler that switches the main menu to the Leaderboards panel.
 */
using UnityEngine;

public class UI_BtnLeaderboardsPage : MonoBehaviour
{

    public void OnClick()
    {
        MainMenuManager.Instance.SwitchToPanel("Leaderboards", true);
    }

}
