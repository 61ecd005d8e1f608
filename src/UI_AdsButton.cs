/*
 * Click handler that shows ads, doing nothing when no ads manager instance exists.
 */
using UnityEngine;

public class UI_AdsButton : MonoBehaviour {

	public void OnClick() {
		AdsManager ads = AdsManager.Instance;
		if (ads == null) return;
		ads.ShowAds();
	}
}
