/*
 * Shows the two kinds of queued info popup: BGM info carrying a title, and feedback entries whose
 * title and sprites come from InfoConfig by key.
 */
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Scripting;

namespace Utage.HL {
    public class PopupManager : MonoBehaviour {

        private const string KBgmInfo = "BgmInfo";
        private const string KFeedbackInfo = "FeedbackInfo";
        public InfoConfig infoConfig;
        
        public void ShowBgmInfo(string title)
        {
            var popup = UIPopup.GetPopup(KBgmInfo);
            popup.Data.SetLabelsTexts(new[] { title });
            // Hides whatever queued popup is visible, so the new BGM title does not wait behind
            // it.
            if (UIPopupManager.CurrentVisibleQueuePopup != null)
            {
                UIPopupManager.CurrentVisibleQueuePopup.Hide(false);
            }
            UIPopupManager.AddToQueue(popup, false);
        }
        
        public void ShowFeedback(string key)
        {
            var item = infoConfig.GetItem(key);
            // Unknown keys show nothing and report no error; unlike ShowBgmInfo, this does not
            // hide the current queued popup first.
            if (item != null)
            {
                var popup = UIPopup.GetPopup(KFeedbackInfo);
                var title = item.title;
                popup.Data.SetLabelsTexts(new [] { title });
                // Bottom goes first and icon second, matching the image indices that
                // FeedbackInfoAnimation.Show reads as top and icon.
                popup.Data.SetImagesSprites(new [] { item.bottom, item.icon});
                UIPopupManager.AddToQueue(popup, false);
            }
        }
    }
}
