/*
 * Button handler that forwards clicks to PlayManager.PlayAgain.
 */
using UnityEngine;

public class UI_PlayAgainButton : MonoBehaviour {

    public void OnClick()
    {
        PlayManager.Instance.PlayAgain();
    }

}
