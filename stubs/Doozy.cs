// Stand-in for Doozy UI Manager (Doozy.Engine.UI): named popups cloned from the scene's templates, shown and hidden at once, with a show queue.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Doozy.Engine.UI
{
    [System.Serializable]
    public class UIPopupContentReferences
    {
        public List<Image> Images = new List<Image>();
        public List<GameObject> Labels = new List<GameObject>();

        public void SetLabelsTexts(params string[] texts)
        {
            for (int i = 0; i < texts.Length && i < Labels.Count; i++)
            {
                TMP_Text tmp = Labels[i] != null ? Labels[i].GetComponent<TMP_Text>() : null;
                Text text = Labels[i] != null ? Labels[i].GetComponent<Text>() : null;
                if (tmp != null)
                {
                    tmp.text = texts[i];
                }
                else if (text != null)
                {
                    text.text = texts[i];
                }
            }
        }

        public void SetImagesSprites(params Sprite[] sprites)
        {
            for (int i = 0; i < sprites.Length && i < Images.Count; i++)
            {
                if (Images[i] != null)
                {
                    Images[i].sprite = sprites[i];
                }
            }
        }
    }

    public class UIPopup : MonoBehaviour
    {
        public string PopupName;
        public UIPopupContentReferences Data = new UIPopupContentReferences();
        public UnityEvent OnShow = new UnityEvent();
        public bool AutoHideAfterShow;
        public float AutoHideAfterShowDelay = 3f;

        bool isClone;

        public bool IsVisible { get; private set; }

        /// <summary>Clones the scene's template popup (one that is not itself a clone) named popupName.</summary>
        public static UIPopup GetPopup(string popupName)
        {
            // The template is looked up among live scene objects. Doozy's GetPopup instead takes
            // the prefab registered under that name in its popup database.
            UIPopup template = HostPlayer.objects.Select(o => o.GetComponent<UIPopup>())
                .FirstOrDefault(p => p != null && !p.isClone && p.PopupName == popupName);
            if (template == null)
            {
                return null;
            }
            GameObject clone = Instantiate(template.gameObject, template.transform.parent);
            clone.SetActive(false);
            UIPopup popup = clone.GetComponent<UIPopup>();
            popup.isClone = true;
            return popup;
        }

        /// <summary>
        /// instantAction is ignored here. The popup becomes active and visible within this call,
        /// with no show animation. Doozy animates the show unless instantAction is true.
        /// </summary>
        public void Show(bool instantAction = false)
        {
            gameObject.SetActive(true);
            IsVisible = true;
            OnShow.Invoke();
            if (AutoHideAfterShow && IsVisible)
            {
                StartCoroutine(AutoHide());
            }
        }

        IEnumerator AutoHide()
        {
            yield return new WaitForSeconds(AutoHideAfterShowDelay);
            Hide(false);
        }

        // A clone is destroyed once hidden; hiding the queue's popup shows the next one.
        public void Hide(bool instantAction = false)
        {
            if (!IsVisible)
            {
                return;
            }
            IsVisible = false;
            gameObject.SetActive(false);
            if (isClone)
            {
                Destroy(gameObject);
            }
            UIPopupManager.OnHidden(this);
        }
    }

    public static class UIPopupManager
    {
        static readonly List<UIPopup> queue = new List<UIPopup>();

        public static UIPopup CurrentVisibleQueuePopup { get; private set; }

        public static void AddToQueue(UIPopup popup, bool instantAction = false)
        {
            if (popup == null)
            {
                return;
            }
            queue.Add(popup);
            if (CurrentVisibleQueuePopup == null)
            {
                ShowNext();
            }
        }

        internal static void OnHidden(UIPopup popup)
        {
            queue.Remove(popup);
            if (ReferenceEquals(popup, CurrentVisibleQueuePopup))
            {
                CurrentVisibleQueuePopup = null;
                ShowNext();
            }
        }

        static void ShowNext()
        {
            while (queue.Count > 0)
            {
                UIPopup next = queue[0];
                queue.RemoveAt(0);
                if (next != null)
                {
                    CurrentVisibleQueuePopup = next;
                    next.Show(false);
                    return;
                }
            }
        }
    }
}

// Empty in this project: the src files only import these namespaces, and a namespace exists only with a type in it.
namespace Doozy.Runtime.UIManager
{
    internal static class UIManagerPlaceholder
    {
    }
}

namespace Doozy.Runtime.UIManager.Containers
{
    internal static class ContainersPlaceholder
    {
    }
}

namespace Doozy.Runtime.Common.Utils
{
    internal static class UtilsPlaceholder
    {
    }
}
