/*
 * While enabled, the image flashes periodically after an initial startDelay. Each cycle schedules
 * a fade up and a fade down, then waits a random time before the next. Disabling hides the image,
 * stops the loop and kills its tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class UI_Glow_Cup : MonoBehaviour {
	public float minAlpha = 0;
	public float maxAlpha = 1f;
	public float time = .1f;
	public float startDelay;

	private Image glow;

	void Awake() {
		glow = GetComponent<Image>();
	}

	// Use this for initialization
	void Start () {
		glow.enabled = false;
	}

	void OnEnable() {
		// Stays hidden until the coroutine has set the starting alpha.
		glow.enabled = false;
		StartCoroutine(FadeInOutCo());
	}

	/// <summary>
	/// Stopping coroutines ends the endless loop, and killing tweens by this id stops any fade
	/// still running.
	/// </summary>
	void OnDisable() {
		glow.enabled = false;
		StopAllCoroutines();
		DOTween.Kill(this);
	}

	IEnumerator FadeInOutCo() {
		glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, minAlpha);
		glow.enabled = true;
		yield return new WaitForSeconds(startDelay);
		while (true) {
			glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, minAlpha);
			// With time 0.1, the fade up runs from 0.1 to 0.2 seconds and the fade down from 0.2
			// to 0.3 seconds into the cycle.
			glow.DOFade(maxAlpha, time).SetDelay(time).SetId(this);
			glow.DOFade(minAlpha, time).SetDelay(time + time).SetId(this);
			// The float overload returns a random wait between 1 and 5 seconds between flashes.
			yield return new WaitForSeconds(Random.Range(1, 5f));
			yield return null;
		}
        

	}
}
