/*
 * Drives the open and close animation of a save/load screen as a Utage ITransition. OnOpen snaps
 * the background, panel, both ribbons, buttons and content to their start values. It then builds
 * one DOTween Sequence of fades, a panel scale and a button slide, all inserted at time 0. The
 * sequence is kept alive so OnClose can play the same animation backwards. IsPlaying stays true
 * from either call until the completion or rewind callback clears it.
 */
using Doozy.Engine.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class HLSaveLoadTransition : MonoBehaviour, ITransition
{
    public bool IsPlaying { get; private set; }

    public Image bg;
    public Image contentBg;
    public Image saveRibbon;
    public Animator saveRibbonAnimator;
    public Image loadRibbon;
    public Animator loadRibbonAnimator;
    public CanvasGroup content;
    public RectTransform buttons;
    public Vector3 initContentScale = new Vector3(.5f, .5f, 0);
    public Vector3 contentScale = Vector3.one;
    /// <summary>
    /// With the default end value of 0, the buttons slide up 210 units over 0.5 seconds and
    /// overshoot slightly because of OutBack.
    /// </summary>
    public float buttonsStartY = -210f;
    public float buttonsEndY;

    protected Sequence tween;

    private void Start()
    {
        
    }

    public void OnOpen()
    {
        IsPlaying = true;
        ResetAnimationValues();

        // Killing any previous sequence stops an open that interrupts a close from leaving two
        // sequences driving the same targets.
        tween?.Kill();
        tween = DOTween.Sequence();
        tween.SetAutoKill(false);
        tween.Insert(0, bg.DOFade(1, 0.2f).SetEase(Ease.Linear));
        tween.Insert(0, contentBg.DOFade(1, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f));
        tween.Insert(0, saveRibbon.DOFade(1, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f));
        tween.Insert(0, loadRibbon.DOFade(1, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f));
        tween.Insert(0, contentBg.rectTransform.DOScale(contentScale, 0.3f).SetEase(Ease.OutQuad).SetDelay(0.15f));
        tween.Insert(0, buttons.DOLocalMoveY(buttonsEndY, 0.5f).SetEase(Ease.OutBack).SetDelay(0.15f));
        tween.Insert(0, content.DOFade(1, 0.3f).SetEase(Ease.Linear).SetDelay(0.15f));

        tween.Play();
        tween.OnComplete(OnOpenAnimationEnd);
    }

    public void OnClose()
    {
        IsPlaying = true;

        // Needs a sequence built by OnOpen; the rewind callback fires once the playhead returns to
        // the start.
        tween.PlayBackwards();
        tween.OnRewind(OnCloseAnimationEnd);
    }

    private void ResetAnimationValues()
    {
        bg.DOFade(0, 0);
        contentBg.DOFade(0, 0);
        contentBg.rectTransform.localScale = initContentScale;
        buttons.DOLocalMoveY(buttonsStartY, 0);
        content.alpha = 0;
        saveRibbon.DOFade(0, 0);
        loadRibbon.DOFade(0, 0);
    }

    public void OnOpenAnimationEnd()
    {
        IsPlaying = false;
    }

    public void OnCloseAnimationEnd()
    {
        // The kept sequence is killed after rewinding, so each open builds a new one.
        tween.Kill(false);
        IsPlaying = false;
    }

    public void Open()
    {
        OnOpen();
    }

    public void Close()
    {
        OnClose();
    }

    public void CancelClosing()
    {
        Debug.Log("Cancel Closing");
    }

}
