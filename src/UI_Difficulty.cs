/*
 * Shows one of several difficulty objects at a time and cycles through them with left and right
 * buttons, wrapping at both ends. Each step pushes the new difficulty to the game manager. At
 * Start the shown object is synced from the game manager's current difficulty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Difficulty : MonoBehaviour {

	public GameObject current;
	public List<GameObject> difs = new List<GameObject> ();
	
	void Start () {
		HideAll();
		UpdateDifficulty();
	}
	
	void Update () {
	
	}
	
	public void ButtonLeft() {
		var index = difs.IndexOf(current);
		var next = getAtIndex(index-1);
		next.SetActive(true);
		// The next object is activated before the current one is hidden, then becomes current.
		current.SetActive(false);
		current = next;
		SetDifficulty();
	}
	
	public void ButtonRight() {
		var index = difs.IndexOf(current);
		var next = getAtIndex(index+1);
		next.SetActive(true);
		current.SetActive(false);
		current = next;
		SetDifficulty();
	}
	
	public GameObject getAtIndex(int index) {
		// Wraps by one list length only, which covers the ±1 steps used here. With 3 entries, -1
		// becomes 2 and 3 becomes 0.
		if (index < 0)  index += difs.Count;
		else if (index >= difs.Count) index -= difs.Count;
		return difs[index];
	}

	public void SetDifficulty() {
		var index = difs.IndexOf(current);
		// List position sets difficulty: 0 is Easy, 1 is Medium and 2 is Hard. Any other index
		// leaves the difficulty unchanged.
		if (index == 0) GameManager.Instance.SetDifficulty(GameDifficulty.Easy);
		else if (index == 1) GameManager.Instance.SetDifficulty(GameDifficulty.Medium);
		else if (index == 2) GameManager.Instance.SetDifficulty(GameDifficulty.Hard);
	}

	public void UpdateDifficulty() {
		GameObject go = null;
		GameDifficulty dif = GameManager.Instance.gameDifficulty;
		// Expects the first three entries of difs to be Easy, Medium and Hard, in that order.
		if (dif == GameDifficulty.Easy) go = difs[0];
		else if (dif == GameDifficulty.Medium) go = difs[1];
		else if (dif == GameDifficulty.Hard) go = difs[2];
		// Hides every entry first so only the matching one is left visible.
		HideAll();
		go.SetActive(true);
		current = go;
	}
	
	public void HideAll() {
		foreach (var d in difs) {
			d.SetActive(false);
		}
	}
}
