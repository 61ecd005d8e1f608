/*
 * Handles a button that starts a public online match. While the component is enabled, a listener
 * is attached to the required Button. On click, the listener clears the private-game flag, sets
 * the game type to online and loads the Gameplay scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


[RequireComponent (typeof(Button))]
public class UI_BtnFindAMatch : MonoBehaviour
{
    Button myButton;
    UnityEngine.Events.UnityAction buttonClickAction;

    void Awake()
    {
        myButton = GetComponent<Button>();

        // The delegate is created once and kept, so RemoveListener gets the same instance
        // AddListener did. A fresh lambda each time would not match and would stay attached.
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

        KickItConnect.Instance.isPrivateGame = false; //need for joining a game
        GameManager.Instance.gameType = GameType.Online;

        SceneManager.LoadScene("Gameplay");

    }

}
