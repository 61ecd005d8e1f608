/*
 * Hides its own object once Photon is connected and in a room.
 */
using UnityEngine;

public class UI_Disconnected : MonoBehaviour {

	void Update () {
		if( PhotonNetwork.connected && PhotonNetwork.inRoom )
		{
			gameObject.SetActive(false);
		}
	}
}
