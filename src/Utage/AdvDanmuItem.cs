/*
 * Represents one scrolling comment. Init sets its text, width and color from a comment record.
 * UpdateStartPosition then places it on a lane at the right edge and derives the speed and timing
 * values that the manager uses for lane spacing; it must run after Init, because it reads the
 * width that Content sets. Play moves the item left with a linear DOTween tween. The start and
 * complete callbacks report the lane number back to the manager, and IsWaiting is true from Play
 * until the tween starts or completes.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using Utage.HL.AdvDanmu;
using UnityEngine;
using UnityEngine.Events;

namespace Utage {
    public class AdvDanmuItem : MonoBehaviour {

        /// <summary>
        /// Seconds to cross. Because speed comes from this value and the width, wider items move
        /// faster.
        /// </summary>
        public float duration = 10f;
        /// <summary>
        /// Lane spacing, given as a multiple of the font size.
        /// </summary>
        public float rowSpace = 2.2f;

        string _content;
        public int lineNo;
        public float moveSpeed;
        public float enterViewTime;
        public float exitViewTime;

        Text _danmakuText;

        public UnityAction<int> OnStartAction;
        public UnityAction<int> OnCompleteAction;

        bool _isWaiting = false;

        DanmakuJsonData _data;
        
        public string Content {
            get { return _content; }
            set {
                _content = value;
                DanmakuText.text = _content;
                // Width is estimated as character count times font size, so 12 characters at size
                // 30 give a width of 360; height is kept as it is.
                TextRectTransform.sizeDelta = new Vector2(_content.Length * fontSize, height);
            }
        }

        /// <summary>
        /// 字体大小
        /// </summary>
        /// <value>The size of the font.</value>
        public int fontSize {
            get {
                return DanmakuText.fontSize;
            }
        }

        /// <summary>
        /// 文字高度
        /// </summary>
        /// <value>The height.</value>
        public float height {
            get {
                return DanmakuText.rectTransform.sizeDelta.y;
            }
        }

        public Text DanmakuText {
            get {
                // Looked up on first use and cached from then on.
                if(_danmakuText == null) {
                    _danmakuText = GetComponent<Text>();
                }

                return _danmakuText;
            }
        }

        RectTransform _textRectTransform;

        public RectTransform TextRectTransform {
            get {
                if(_textRectTransform == null) {
                    _textRectTransform = GetComponent<RectTransform>();
                }

                return _textRectTransform;
            }
            set {
                _textRectTransform = value;
            }
        }

        public bool IsWaiting {
            get {
                return _isWaiting;
            }
        }

        public DanmakuJsonData Data {
            get {
                return _data;
            }
        }

        public void Init(DanmakuJsonData data) {
            _data = data;
            Content = Data.Content;
            DanmakuText.color = GetColorFromDanmakuColor(Data.Color);
        }

        /// <summary>
        /// Each known color maps to a fixed hex string; any other value gives white.
        /// </summary>
        private Color GetColorFromDanmakuColor(DanmakuColor danmakuColor) {
            Color color = Color.white;

            switch (danmakuColor) {
                case DanmakuColor.Red:
                    ColorUtility.TryParseHtmlString("#ff3a3b", out color);
                    break;
                case DanmakuColor.Orange:
                    ColorUtility.TryParseHtmlString("#fdc101", out color);
                    break;
                case DanmakuColor.Yellow:
                    ColorUtility.TryParseHtmlString("#ffff01", out color);
                    break;
                case DanmakuColor.LightGreen:
                    ColorUtility.TryParseHtmlString("#bcf800", out color);
                    break;
                case DanmakuColor.Green:
                    ColorUtility.TryParseHtmlString("#00cd00", out color);
                    break;
                case DanmakuColor.Aqua:
                    ColorUtility.TryParseHtmlString("#07e3d7", out color);
                    break;
                case DanmakuColor.Blue:
                    ColorUtility.TryParseHtmlString("#6857ff", out color);
                    break;
                case DanmakuColor.Purple:
                    ColorUtility.TryParseHtmlString("#a400ff", out color);
                    break;
                case DanmakuColor.Pink:
                    ColorUtility.TryParseHtmlString("#ff9de6", out color);
                    break;
                case DanmakuColor.Black:
                    ColorUtility.TryParseHtmlString("#000000", out color);
                    break;
                case DanmakuColor.Gray:
                    ColorUtility.TryParseHtmlString("#a0a0a0", out color);
                    break;
                default:
                    return Color.white;
            }

            return color;
        }

        public void UpdateStartPosition(int lineNo) {
            this.lineNo = lineNo;
            // x starts at the item's width and y steps down by lane: with font size 30 and
            // rowSpace 2.2, lane 2 sits at y = -80 - 2*66 = -212.
            TextRectTransform.anchoredPosition = new Vector2(TextRectTransform.sizeDelta.x, -80 - lineNo * (fontSize * rowSpace));
            float from = TextRectTransform.sizeDelta.x;
            float to = -1920 - from;

            // Travel distance is the width plus 1920. A width of 360 with duration 10 gives a
            // speed of 228, an enterViewTime of about 1.58 s (time to move its own width) and an
            // exitViewTime of about 8.42 s (time to move 1920).
            moveSpeed = -to / duration;
            enterViewTime = from / moveSpeed;
            exitViewTime = 1920 / moveSpeed;
        }

        /// <summary>
        /// Marks the item as waiting, then tweens local x to -1920 after the delay; auto-kill
        /// removes the tween once it finishes.
        /// </summary>
        public Tween Play(float delay) {
            _isWaiting = true;
            return TextRectTransform.DOLocalMoveX(-1920, duration, false)
                .SetDelay(delay)
                .SetEase(Ease.Linear)
                .OnStart(OnTweenStart)
                .OnComplete(OnTweenComplete)
                .OnKill(OnTweenKill)
                .SetAutoKill(true);
        }

        /// <summary>
        /// Clears the waiting flag and lets the manager create the next item on this lane.
        /// </summary>
        public void OnTweenStart() {
            _isWaiting = false;
            if (OnStartAction != null) {
                OnStartAction.Invoke(lineNo);
            }
        }

        /// <summary>
        /// Empties the text and hides the object, so the manager's cleanup treats the item as
        /// finished.
        /// </summary>
        public void OnTweenComplete() {
            _danmakuText.text = "";
            _isWaiting = false;
            if (OnCompleteAction != null) {
                OnCompleteAction.Invoke(lineNo);
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Clearing Content also sets the width to zero.
        /// </summary>
        public void OnTweenKill() {
            Content = "";
        }
    }
}
