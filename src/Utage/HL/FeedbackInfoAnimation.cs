/*
 * Resizes a feedback popup's top image to fit its icon and title in one step, using a zero-length
 * DOTween size tween, and logs the result.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Doozy.Engine.UI;

namespace Utage.HL
{
    public class FeedbackInfoAnimation : MonoBehaviour
    {
        public float duration = 0.3f;
        public float delay = 0.15f;
        public Ease ease = Ease.Linear;

        public void Show()
        {
            var popup = GetComponent<UIPopup>();
            // Images[0] and Images[1] follow the order in which PopupManager.ShowFeedback sets the
            // sprites: bottom first, then icon.
            Image top = popup.Data.Images[0];
            Image icon = popup.Data.Images[1];
            TextMeshProUGUI title = popup.Data.Labels[0].GetComponent<TextMeshProUGUI>();
            if (top != null && title != null && (icon != null))
            {
                float titleWidth = (title.text.Length) * title.fontSize;
                // Icon width plus one font size per character plus 16 on each side, e.g. an icon
                // 40 wide and 4 characters at size 24 give 40 + 96 + 32 = 168.
                float width = icon.rectTransform.sizeDelta.x + titleWidth + 16 * 2;
                top.rectTransform.DOSizeDelta(new Vector2(width, 48), 0);
                Debug.Log($"Bottom width {top.rectTransform.sizeDelta.x}");
            }
        }

        public void Hide()
        {
            
        }
    }
}
