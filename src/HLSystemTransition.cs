/*
 * Animates a system menu in and out as a Utage ITransition, in the same way as
 * HLSaveLoadTransition but with a single ribbon and a panel that grows from 0.9 rather than 0.5
 * scale. OnOpen resets the targets and builds a Sequence that is not auto-killed, and OnClose
 * plays it backwards. The completion and rewind callbacks clear IsPlaying, and the rewind callback
 * also kills the sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utage;

public class HLSystemTransition : MonoBehaviour, ITransition
{
    public bool IsPlaying { get; private set; }

    public Image bg;
    public Image contentBg;
    public Image ribbon;
    public Animator ribbonAnimator;
    public CanvasGroup content;
    public RectTransform buttons;
    public Vector3 initContentScale = new Vector3(.9f, .9f, 0);
    public Vector3 contentScale = Vector3.one;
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

        tween?.Kill();
        tween = DOTween.Sequence();
        // Auto-kill is off so the finished sequence survives for PlayBackwards in OnClose.
        tween.SetAutoKill(false);
        tween.Insert(0, bg.DOFade(1, 0.2f).SetEase(Ease.Linear));
        tween.Insert(0, contentBg.DOFade(1, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f));
        tween.Insert(0, ribbon.DOFade(1, 0.2f).SetEase(Ease.Linear).SetDelay(0.15f));
        tween.Insert(0, contentBg.rectTransform.DOScale(contentScale, 0.3f).SetEase(Ease.OutQuad).SetDelay(0.15f));
        tween.Insert(0, buttons.DOLocalMoveY(buttonsEndY, 0.5f).SetEase(Ease.OutBack).SetDelay(0.15f));
        tween.Insert(0, content.DOFade(1, 0.3f).SetEase(Ease.Linear).SetDelay(0.15f));

        tween.Play();
        tween.OnComplete(OnOpenAnimationEnd);
    }

    public void OnClose()
    {
        IsPlaying = true;

        // Relies on the sequence from the last OnOpen; reversing it returns the targets to the
        // reset values, such as content alpha 0 and panel scale 0.9.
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
        ribbon.DOFade(0, 0);
    }

    public void OnOpenAnimationEnd()
    {
        IsPlaying = false;
    }

    public void OnCloseAnimationEnd()
    {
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
