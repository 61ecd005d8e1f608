/*
 * Handles a button that prepares a private online game. It marks the game private, sets the game
 * type to online and opens the OnlinePrivate panel instead of loading a scene. The listener is
 * attached only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent (typeof(Button))]
public class UI_BtnPlayWithFriend : MonoBehaviour {

    Button myButton;
    /// <summary>
    /// One stored delegate lets OnDisable remove exactly the listener OnEnable added.
    /// </summary>
    UnityEngine.Events.UnityAction buttonClickAction;

    void Awake()
    {
        myButton = GetComponent<Button>();

        buttonClickAction = () => { OnButtonClick(); };
    }

    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {

        myButton.onClick.AddListener(buttonClickAction);
    }

    void OnDisable()
    {
        myButton.onClick.RemoveListener(buttonClickAction);
    }


    void OnButtonClick()
    {
        KickItConnect.Instance.isPrivateGame = true;
        GameManager.Instance.gameType = GameType.Online;
        MainMenuManager.Instance.SwitchToPanel("OnlinePrivate", true);
    }
}
