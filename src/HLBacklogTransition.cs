/*
 * Plays the open and close animation of a backlog panel. On open, a background image fades in, a
 * content object fades in and scales up from initScale, and a ribbon Animator restarts a named
 * state. Start calls OnOpen, which caches the content's CanvasGroup and RectTransform. OnClose and
 * RewindAnimation reuse those cached components, so OnClose works only after an open has run. The
 * SetValue methods change only the open scale duration and the close duration used by the next
 * open or close.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;

public class HLBacklogTransition : MonoBehaviour
{

    public Image bgImage;
    public GameObject content;
    public Animator ribbonAnimator;

    /// <summary>
    /// Only the content scale tween uses this; the fades keep their fixed 0.2-second length.
    /// </summary>
    public float duration = 1f;
    public Ease ease = Ease.OutBack;
    public Vector3 initScale = new Vector3(.5f, .5f, 0);
    public float closeDuration = 0.5f;
    public Ease closeEase = Ease.InBack;
    public float replayRibbonSpeed = 1;

    private RectTransform contentTransform;
    private CanvasGroup contentCanvasGroup;
    public string animStateName;

    Tweener _tweener;

    void Start()
    {
        OnOpen();
    }

    public void OnOpen()
    {
        // Speed 0 at normalized time 0 holds the ribbon on the first frame of animStateName until
        // the coroutine below restarts it at normal speed.
        ResetAnimation();

        bgImage.DOFade(0, 0);
        contentCanvasGroup = content.GetComponent<CanvasGroup>();
        contentCanvasGroup.alpha = 0;
        contentTransform = content.GetComponent<RectTransform>();
        contentTransform.localScale = initScale;


        bgImage.DOFade(1, 0.2f);
        contentCanvasGroup.DOFade(1, 0.2f).SetDelay(0.15f);
        contentTransform.DOScale(new Vector3(1, 1, 0), duration).SetEase(ease).SetDelay(0.15f);

        StartCoroutine("CoPlayAnimation");
    }

    public void OnClose()
    {
        contentCanvasGroup.DOFade(0, closeDuration);
        contentTransform.DOScale(initScale, closeDuration).SetEase(closeEase);
        bgImage.DOFade(0, closeDuration).SetDelay(0.15f);
    }

    public void ReOpen()
    {
        OnOpen();
    }

    public void SetValuePoint3()
    {
        SetDurationValue(0.3f, 0.2f);
    }

    public void SetValuePoint5()
    {
        SetDurationValue(0.5f, 0.2f);
    }

    public void SetValuePoint8()
    {
        // For example, this makes the next open scale take 0.8 seconds and the next close take 0.4
        // seconds.
        SetDurationValue(0.8f, 0.4f);
    }

    public void SetValuePoint10()
    {
        SetDurationValue(1f, 0.5f);
    }

    /// <summary>
    /// Sets the open duration and the close duration, e.g. (0.8, 0.4).
    /// </summary>
    public void SetDurationValue(float duration, float closeDuration)
    {
        this.duration = duration;
        this.closeDuration = closeDuration;
    }

    public void PlayRibbonAnim()
    {
        ResetAnimation();

        ribbonAnimator.enabled = true;
        ribbonAnimator.speed = replayRibbonSpeed;
        ribbonAnimator.Play(animStateName, -1, 0f);
    }

    IEnumerator CoPlayAnimation()
    {
        ribbonAnimator.enabled = true;
        ribbonAnimator.speed = 1;
        ribbonAnimator.Play(animStateName, -1, 0f);

        yield return true;
    }

    private void ResetAnimation()
    {
        ribbonAnimator.speed = 0;
        ribbonAnimator.Play(animStateName, -1, 0f);
    }

    public void RewindAnimation()
    {
        contentCanvasGroup.DORewind();
    }
}
