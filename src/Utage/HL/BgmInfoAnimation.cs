/*
 * Grows the background image of a BGM info popup to fit its title text, using a DOTween size tween
 * with the inspector's duration, delay and ease.
 */
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Doozy.Engine.UI;

namespace Utage.HL
{
    public class BgmInfoAnimation : MonoBehaviour
    {
        private UIPopup _popup;

        public UIPopup Popup
        {
            get
            {
                if (_popup == null)
                {
                    _popup = GetComponent<UIPopup>();
                }
                return _popup;
            }
        }

        public float duration;
        public float delay;
        public Ease ease = Ease.Linear;

        public void Show()
        {
            // Expects at least two images and one label in the popup data; the image at index 1 is
            // the one resized.
            Image bottom = Popup.Data.Images[1];
            TextMeshProUGUI title = Popup.Data.Labels[0].GetComponent<TextMeshProUGUI>();
            if (bottom != null && title != null)
            {
                // Estimates the width as one font size per character plus one extra, e.g. 10
                // characters at size 36 give 396; the height is fixed at 48.
                float width = (title.text.Length + 1) * title.fontSize;
                bottom.rectTransform.DOSizeDelta(new Vector2(width, 48), duration).SetEase(ease).SetDelay(delay);
            }
            
        }

        public void Hide()
        {
            
        }
    }

}
