/*
 * Pulses a sprite's alpha from minAlpha to maxAlpha and back, endlessly, while the component is
 * enabled. It is killed by its own id on disable. The static settings are shared by every
 * instance.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Glow_Flag : MonoBehaviour {
	public static float minAlpha = .4f;
	public static float maxAlpha = 1f;
	public static float time = .5f;
	
	private SpriteRenderer glow;
	
	void Awake() {
		glow = GetComponent<SpriteRenderer>();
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
		// Resets to minimum alpha so each enable starts the pulse from the low end.
		glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, minAlpha);
		glow.DOFade(maxAlpha, time).SetLoops(-1, LoopType.Yoyo).SetId(this);
		
	}
}
