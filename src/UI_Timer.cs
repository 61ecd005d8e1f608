/*
 * Animates a sibling Image in and out around PlayManager's AI state. PlayTimerAnimation grows the
 * image from a fifth of its size while fading it in over 0.3 seconds, then runs the caller's
 * callback and sets timerActive. While that flag is set, Update waits until neither willStartAI
 * nor aiEngaged is true, clears the flag and starts PlayTimerAnimationOut. That shrinks the image
 * back to a fifth over 1.5 seconds, fades it out in 0.5 and disables it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UI_Timer : MonoBehaviour {

    private Image timerImage;
    private Vector3 normalSize;
    public bool timerActive = false;

    public void Awake(){
        timerImage = GetComponent<Image>();
    }

    public void Start(){
        // Taken in Start, before any animation, so both animations scale from the layout size.
        normalSize = timerImage.rectTransform.sizeDelta;
    }

    public void Update(){

        if( timerActive )
        {
            if( !PlayManager.Instance.willStartAI )
            {
                if( !PlayManager.Instance.aiEngaged )
                {
                    timerActive = false;
                    StartCoroutine( PlayTimerAnimationOut() );
                }
            }
        }

    }

    public void PlayTimerAnimation( TweenCallback callback )
    {

        // Kills tweens that have this Image as target or id, the size tweens included through
        // SetId, without completing them, so an unfinished out-animation cannot disable the image
        // after this one starts.
        timerImage.DOKill(false);
        timerImage.enabled = true;

        Vector2 lastSize = normalSize;
        // With normalSize 100x40, the image starts at 20x8.
        Vector2 startSize = normalSize/5f;

        timerImage.rectTransform.sizeDelta = startSize;

        TweenCallback tw = ( ) => {

            callback.Invoke();
            timerActive = true;
        }; 

        timerImage.rectTransform.DOSizeDelta( lastSize, 0.3f ).SetEase( Ease.InOutQuad ).SetId( timerImage ).OnComplete( tw );

        Color col = timerImage.color;
        col.a = 0;
        timerImage.color = col;

        timerImage.DOFade( 1, 0.3f ).SetEase( Ease.OutQuad );

    }

    public IEnumerator PlayTimerAnimationOut()
    {

        yield return new WaitForEndOfFrame();

        timerImage.DOKill(false);

        Vector2 lastSize = normalSize;
        Vector2 startSize = normalSize/5f;

        // Snaps to full size first so the shrink always starts from normalSize, even if the
        // in-animation was cut short.
        timerImage.rectTransform.sizeDelta = lastSize;

        TweenCallback tw = ( ) => {

            timerImage.enabled = false;

        }; 

        timerImage.rectTransform.DOSizeDelta( startSize, 1.5f ).SetEase( Ease.OutQuad ).SetId( timerImage ).OnComplete( tw );

        Color col = timerImage.color;
        col.a = 1;
        timerImage.color = col;

        timerImage.DOFade( 0, 0.5f ).SetEase( Ease.OutQuad );


    }


}
