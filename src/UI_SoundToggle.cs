/*
 * Each click flips SoundManager's Mute and shows soundOff or soundOn to match. UpdateImage reads
 * Mute afresh on every call, so Start uses it to match the setting already stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SoundToggle : MonoBehaviour {
    public Image image;

    public Sprite soundOn, soundOff;
    
    public void Start()
    {
        UpdateImage();
    }

    public void UpdateImage()
    {
        SoundManager soundManager = SoundManager.Instance;
        
        if( soundManager.Mute )
        {
            image.sprite = soundOff;
        }
        else
        {
            image.sprite = soundOn;
        }
    }

    public void OnClick()
    {
        SoundManager soundManager = SoundManager.Instance;
            soundManager.Mute = !soundManager.Mute;

        UpdateImage();
    }
}
