/*
 * Holds references to one country entry's flag image and label text, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Country : MonoBehaviour {
	public Image flag;
	public Text text;
}
