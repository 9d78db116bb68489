/*
 * Slides and fades a canvas and its background into place as a Utage ITransition, and fades the
 * canvas out on close. The private Playing flag is exposed only through the explicit
 * ITransition.IsPlaying. Open and Close set it, and StopPlaying clears it from a tween callback.
 */
using UnityEngine;
using DG.Tweening;
using Utage; 

public class HLUITransitionDownIn : MonoBehaviour, ITransition
{
    [SerializeField]
    protected CanvasGroup canvasGroup;

    public float duration = 1f;
    public Ease easeType = Ease.Linear;
    [SerializeField]
    protected Vector3 canvasMoveFromPosition = new Vector3(0f, -50f, 0f);
    [SerializeField]
    protected Vector3 bgMoveFromPosition = new Vector3(0f, -70f, 0f);
    [SerializeField]
    protected float canvasMoveDuration = 0.3f;
    [SerializeField]
    protected Ease canvasMoveEase = Ease.OutExpo;

    [SerializeField]
    protected Transform bgTransform;
    [SerializeField]
    protected CanvasGroup bgCanvasGroup;

    private bool Playing;

    bool Utage.ITransition.IsPlaying
    {
        get
        {
            return Playing;
        }
    }

    public void CancelClosing()
    {
    }

    public void Close()
    {
        Playing = true;
        // Close fades only the canvas; the background keeps its alpha and position.
        this.canvasGroup.alpha = 1f;
        this.canvasGroup.DOFade(0f, 0.2f).SetEase(Ease.Linear).OnComplete(StopPlaying);
    }

    public void Open()
    {
        Playing = true;
        this.canvasGroup.alpha = 0f;
        this.bgCanvasGroup.alpha = 0f;

        this.bgTransform.localPosition = bgMoveFromPosition;

        Transform canvasTransform = canvasGroup.transform;
        canvasTransform.localPosition = canvasMoveFromPosition;

        this.canvasGroup.DOFade(1f, 0.2f).SetEase(Ease.Linear);
        canvasTransform.DOLocalMove(new Vector3(0f, 0f, 0f), canvasMoveDuration).SetEase(canvasMoveEase);

        this.bgCanvasGroup.DOFade(1f, 0.15f).SetEase(Ease.Linear).SetDelay(0.15f);
        // With default values the background move ends last, after its 0.2-second delay plus its
        // 0.3-second move, so its completion is what ends Playing.
        this.bgTransform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.OutExpo).OnComplete(StopPlaying).SetDelay(0.2f);
    }

    private void StopPlaying()
    {
        Playing = false;
    }
}
