/*
 * Caches transform as a RectTransform in RT; RT is null otherwise.
 */
using UnityEngine;

public class UI_MenuScreen : MonoBehaviour
{
	public RectTransform RT;

	public void Awake()
	{
		RT = transform as RectTransform;
	}
}
