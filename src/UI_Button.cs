/*
 * Adds a click sound to the Button on the same object. A listener is attached on enable and
 * removed on disable, and no sound plays when no sound manager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_Button : MonoBehaviour 
{


	Button myButton;
    UnityEngine.Events.UnityAction soundAction;
	
	void Awake()
	{
		myButton = GetComponent<Button>();
        
        // Stored so the exact same delegate can be removed in OnDisable.
        soundAction = () => { PlayButtonSound(); };
	}

	// Use this for initialization
	void Start () 
	{
	}
    void OnEnable()
    {
        myButton.onClick.AddListener(soundAction);
        
    }

    void OnDisable()
    {   
        myButton.onClick.RemoveListener(soundAction);
    }
	

	void PlayButtonSound()
	{
		SoundManager sm = SoundManager.Instance;
        if (sm != null)
        {
            sm.PlayButtonSound();
        }
	}
	
}
