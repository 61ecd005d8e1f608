/*
 * Spins the object endlessly at one full turn per second with linear easing, pausing its tweens
 * while disabled.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Rotator : MonoBehaviour { 

	public void Start()
	{
		transform.DORotate( new Vector3( 0, 0, 360 ), 1, RotateMode.LocalAxisAdd ).SetLoops( -1 ).SetEase( Ease.Linear );
	}

	public void OnEnable(){
		transform.DOPlay();
	}
	public void OnDisable(){
		transform.DOPause();
	}

}
