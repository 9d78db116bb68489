/*
 * Slides a panel between two local Y positions and rotates its toggle button with DOTween whenever
 * the toggle changes. Show first snaps the panel to hideY and the button to toHideAngle, then
 * tweens to showY and toShowAngle over 0.3 seconds; Hide tweens back from wherever they currently
 * are. Toggle changes are ignored while isTweening is true.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHideManager : MonoBehaviour
{
    public Toggle showHideToggle;
    public float showY = 155;
    public float hideY = 30;
    public float toHideAngle = -180;
    /// <summary>
    /// With the defaults, going from -180 to -360 makes Show turn the button half a turn.
    /// </summary>
    public float toShowAngle = -360;
    [HideInInspector]
    public bool isTweening;
    private RectTransform _uiRectTransform;
    private RectTransform _showHideRectTransform;
    /// <summary>
    /// Cached on first access; GetComponent runs again only while the cached reference is null.
    /// </summary>
    public RectTransform UiRectTransform
    {
        get
        {
            if (_uiRectTransform == null)
            {
                _uiRectTransform = GetComponent<RectTransform>();
            }
            return _uiRectTransform;
        }
    }
    public RectTransform ShowHideRectTransform
    {
        get
        {
            if (_showHideRectTransform == null)
            {
                _showHideRectTransform = showHideToggle.GetComponent<RectTransform>();
            }
            return _showHideRectTransform;
        }
    }
    private void Start()
    {
        showHideToggle.onValueChanged.AddListener(OnShowHideToggleValueChanged);
    }
    private void OnShowHideToggleValueChanged(bool isOn)
    {
        if (isTweening)
        {
            return;
        }
        if (isOn)
        {
            Show();
        }
        else
        {
            Hide();
        }

    }

    public void Show()
    {
        ResetAnimationValues();
        UiRectTransform.DOLocalMoveY(showY, 0.3f).SetEase(Ease.OutQuad);
        ShowHideRectTransform.DOLocalRotate(new Vector3(0, 0, toShowAngle), 0.3f).SetEase(Ease.Linear);
    }
    /// <summary>
    /// Zero-duration tweens, so each Show starts from the hidden pose.
    /// </summary>
    private void ResetAnimationValues()
    {
        UiRectTransform.DOLocalMoveY(hideY, 0);
        ShowHideRectTransform.DOLocalRotate(new Vector3(0, 0, toHideAngle), 0);
    }
    public void Hide()
    {
        UiRectTransform.DOLocalMoveY(hideY, 0.3f).SetEase(Ease.OutQuad);
        ShowHideRectTransform.DOLocalRotate(new Vector3(0, 0, toHideAngle), 0.3f).SetEase(Ease.Linear);
    }




}
