/*
 * Scales its own sprite so it frames another sprite with a margin of Size on each side, and shows
 * or hides it. OnValidate reapplies this from the Enabled flag when inspector values change.
 */
using UnityEngine;

public class RectHighlight : MonoBehaviour {
	public SpriteRenderer Highlighted;
	public bool Enabled = true;
	public float Size = .1f;

	// Use this for initialization
	void Start () {
		
	}


	public void HighlightOn() {
		var sprite = GetComponent<SpriteRenderer>();
		sprite.enabled = true;
		// The scale is reset first so the extents read below are unscaled and repeated calls don't
		// compound.
		transform.localScale = Vector3.one;
		var xWidthTarget = Highlighted.bounds.extents.x; 
		var xWidthSelf = sprite.bounds.extents.x;
		var yWidthTarget = Highlighted.bounds.extents.y;
		var yWidthSelf = sprite.bounds.extents.y;
		var newScale = transform.localScale;
		// Scales the half-width to the target half-width plus the margin. For example, a target
		// extent of 1, a self extent of 0.5 and a Size of 0.1 give a scale of 2.2.
		newScale.x = (xWidthTarget + Size)/xWidthSelf;
		newScale.y = (yWidthTarget + Size) / yWidthSelf;
		transform.localScale = newScale;
	}
		
	
	public void HighlightOff () {
		var sprite = GetComponent<SpriteRenderer>();
		sprite.enabled = false;
	}

	public void OnValidate() {
		// A component just added has no target to fit yet.
		if (Highlighted == null) return;
		if (Enabled) HighlightOn();
		else HighlightOff();

	}
}
