/*
 * Pulses an image's alpha from minAlpha to maxAlpha and back, endlessly, while the component is
 * enabled. The tween is tagged with this component so disabling kills it. The settings are static,
 * so all instances share them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Glow : MonoBehaviour {
	public static float minAlpha = .6f;
	public static float maxAlpha = 1f;
	public static float time = 2;
	
	private Image glow;
	
	void Awake() {
		glow = GetComponent<Image>();
	}
	
	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		Fade();
	}
	
	void OnDisable() {
		DOTween.Kill(this);
	}
	
	void Fade() {
		// Alpha starts at the minimum on each enable, so every pulse begins at the same point.
		glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, minAlpha);
		glow.DOFade(maxAlpha, time).SetLoops(-1, LoopType.Yoyo).SetId(this);
		

	}
}
