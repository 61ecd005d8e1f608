/*
 * Shows a countdown as a fill on timerImageFill over a background timerImage, both hidden in
 * Awake. Play drains the fill from 1 to 0 over timerTime seconds and hides both images when it
 * completes. Fill instead sets the fraction directly and tints it from safe through medium to
 * danger as it falls.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_TurnTimer : MonoBehaviour {

    [SerializeField]
    private Image timerImage;
    [SerializeField]
    private Image timerImageFill;

    public Color safeColor; 
    public Color mediumColor; 
    public Color dangerColor; 

    /// <summary>
    /// Fill fractions: stage1 and stage2 split the three color bands, and from stage0 down the fill
    /// is fully dangerColor.
    /// </summary>
    private const float stage0 = 0.01f;
    private const float stage1 = 0.7f;
    private const float stage2 = 0.95f;

    private Vector3 normalSize;
    public bool timerActive = false;

    /// <summary>
    /// Duration in seconds of the drain started by Play.
    /// </summary>
    public float timerTime = 30f;

    public void Awake(){
        timerImage.enabled = false;
        timerImageFill.enabled = false;
    }

    public void Start(){
    }

    public void Update(){
    }

    public void PlayTimerAnimationIn( TweenCallback callback )
    {
    }

    public void PlayTimerAnimationOut( TweenCallback callback )
    {
    }

    public void Fill( float amount ){
        
        // Exactly 0 or 1 hides both images instead of drawing an empty or full fill.
        if( amount == 0 || amount == 1 )
        {
            timerImage.enabled = false;
            timerImageFill.enabled = false;
            return;
        }

        if( amount <= stage1 )
        {
            // Medium at 0.7 moving to danger at 0.01 and below; at 0.355 the blend is
            // 1 - 0.345/0.69 = 0.5, halfway.
            timerImageFill.color = Color.Lerp( mediumColor, dangerColor, 1 - ( amount - stage0 )/( stage1 - stage0 ) );
        }
        else if( stage1 < amount && amount <= stage2 )
        {
            // Between 0.7 and 0.95 this blends from safe toward medium: 0.95 gives safeColor,
            // 0.825 gives 1 - 0.125/0.25 = 0.5, the midpoint, and 0.7 gives mediumColor.
            timerImageFill.color = Color.Lerp( safeColor, mediumColor, 1 - ( amount - stage1 )/( stage2 - stage1 ) );
        }
        else
        {
            // Reached above 0.95.
            timerImageFill.color = safeColor;
        }

        timerImage.enabled = true;
        timerImageFill.enabled = true;
        timerImageFill.fillAmount = amount;
    }

    public void Play()
    {

        timerImage.enabled = true;
        timerImageFill.enabled = true;
        timerImageFill.fillAmount = 1;
        // This tween changes only fillAmount, so the fill keeps whatever color was last set.
        timerImageFill.DOFillAmount( 0, timerTime ).OnComplete( PlayOnComplete );

    }

    public void PlayOnComplete()
    {

        timerImage.enabled = false;
        timerImageFill.enabled = false;
    }


}
