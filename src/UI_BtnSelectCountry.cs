/*
 * Opens the SelectCountry panel on behalf of one player. Before switching panels it records that
 * player's number as the menu's current player. UI_CountrySelect.OnSelected later reads it to
 * decide whose country the pick sets.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent (typeof(Button))]
public class UI_BtnSelectCountry : MonoBehaviour {

    Button myButton;
    /// <summary>
    /// The player this button chooses a country for, copied into CurrentPlayer on click.
    /// </summary>
    public int Player;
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
        MainMenuManager.Instance.CurrentPlayer =  Player;
        MainMenuManager.Instance.SwitchToPanel("SelectCountry", true);
       
    }
}
