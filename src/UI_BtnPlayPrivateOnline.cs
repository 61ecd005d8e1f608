/*
 * Handles a button that starts a private online game. It listens on its required Button only while
 * enabled. On click, it sets the private-game flag, sets the game type to online and loads the
 * Gameplay scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


[RequireComponent (typeof(Button))]
public class UI_BtnPlayPrivateOnline : MonoBehaviour {

    Button myButton;
    /// <summary>
    /// Kept from Awake so the enable and disable handlers add and remove the identical delegate.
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
        SceneManager.LoadScene("Gameplay");
    }
}
