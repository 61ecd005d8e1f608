/*
 * Every frame, shows the loading image and disables the button until Photon connects. A click
 * selects online mode and opens the Online panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_Multiplayer : MonoBehaviour
{

    [SerializeField]
    private Image loadingImage;
    [SerializeField]
    private Button button;

    public void OnClick()
    {

        GameManager.Instance.gameType =  GameType.Online;

        MainMenuManager.Instance.SwitchToPanel( "Online", true );
    }

    void Update()
    {
        loadingImage.gameObject.SetActive(!PhotonNetwork.connected);
        button.interactable = PhotonNetwork.connected;
    }

}
