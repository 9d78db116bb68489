/*
 * Title screen view. Show fades it in and sets button states from save data and the stored login
 * id, Hide fades it out and then deactivates it, and UpdateTrialUI unlocks the gallery and
 * stand-mode buttons after a login. Show also clears Playmode.backToTitle, so login dialogs raised
 * from the title neither end nor resume a scenario.
 */
using DG.Tweening;
using UguiExtension.MultiLayoutView;
using UnityEngine;
using UnityEngine.UI;

namespace Utage.HL
{
    [RequireComponent(typeof(CanvasGroup))]
    public class TitleView : LayoutView
    {
        public AdvEngine Engine;
        public CanvasGroup canvasGroup;
        public UtageUguiMainGame mainGame;
        public UtageUguiConfig config;
        public UtageUguiSaveLoad load;
        public UtageUguiGallery gallery;
        public UtageUguiLoadWait download;
        public GameObject downloadButton;
        public Playmode playmode;
        public AdvStandMode standmode;
        public HLExtraPage extra;
        public Button continueButton;
        public Button galleryButton;
        public Button standmodeButton;

        public float duration = 0.3f;

        public override void Open()
        {
            base.Open();
            // Opening the title closes the main game UI.
            mainGame.Close();
        }

        public void Show()
        {
            // Starts fully transparent; the object is activated when the tween starts, and alpha
            // then rises to 1 over duration.
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, duration).SetEase(Ease.Linear).OnStart(() =>
            {
                gameObject.SetActive(true);
            }).OnComplete(() =>
            {
                
            });

            // Continue is enabled only when ReadNewSaveData returns true.
            continueButton.interactable = Engine.SaveManager.ReadNewSaveData();
            
            if (playmode != null)
            {
                playmode.backToTitle = false;
                // A missing or empty steamID preference counts as trial mode and locks gallery and
                // stand mode; otherwise both are unlocked.
                if (string.IsNullOrEmpty(PlayerPrefs.GetString("steamID")))
                {
                    playmode.UpdateLoginStatus(false);
                    standmodeButton.interactable = false;
                    galleryButton.interactable = false;
                }
                else
                {
                    playmode.UpdateLoginStatus(true);
                    galleryButton.interactable = true;
                    standmodeButton.interactable = true;
                }
            }
        }

        public void Hide()
        {
            canvasGroup.alpha = 1;
            // The object is deactivated only after the fade finishes, so it stays visible while
            // fading out.
            canvasGroup.DOFade(0, duration).SetEase(Ease.Linear).OnComplete(() =>
            {
                gameObject.SetActive(false);
            }).OnStart(() =>
            {

            });
        }

        /// <summary>
        /// Called by Playmode after a successful login; the continue button keeps the state Show
        /// gave it.
        /// </summary>
        public void UpdateTrialUI()
        {
            galleryButton.interactable = true;
            standmodeButton.interactable = true;
        }
    }
}
