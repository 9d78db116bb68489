/*
 * Runs the flow between trial mode and logged-in mode. Each dialog method fills a yes/no dialog,
 * and Yes starts the login through steamLogin, with OnLoginSuccess and OnLoginFailed as callbacks.
 * Two flags steer the No button and the results. _secondConfirm, set by each dialog method before
 * showing, makes No fall back to the trial caution dialog instead of closing. backToTitle, cleared
 * by TitleView.Show, decides whether No ends the scenario and whether success resumes it.
 * UpdateLoginStatus keeps the trial and login objects in opposite states.
 */
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Utage.HL
{
    public class Playmode : MonoBehaviour
    {
        public GameObject trialMode;
        public GameObject loginMode;
        public SteamLogin steamLogin;
        public AdvEngine engine;
        /// <summary>
        /// Must be true for No to end the scenario and for a successful login to resume it.
        /// </summary>
        [HideInInspector] public bool backToTitle;

        private bool _secondConfirm = false;
        private UIPopup _popup;

        public void ShowLoginDialog()
        {
            var data = new UIYesNoDialogData
            {
                Title = "Caution",
                Message = "欢迎使用 S Mobile Link! 此 APP 为 Steam 平台游戏 『Sunnyrain Lovestory』 的移动适配娱乐应用。",
                YesText = Playmode_Login.CONTINUE,
                NoText = Playmode_Login.CANCEL 
            };
            _secondConfirm = false;
            ShowYesNoDialog(data);
        }

        public void ShowTrialEndDialog()
        {
            // Pauses the scenario; it resumes only through OnLoginSuccess, and only when
            // backToTitle is set.
            engine.ScenarioPlayer.Pause();
            var data = new UIYesNoDialogData
            {
                Title = "Notice",
                Message = "<color=#CB7553>先行体验结束</color>\n请点击『确认』登录持有游戏的Steam账号以继续剧情。",
                YesText = Playmode_Login.CONTINUE,
                NoText = Playmode_Login.CANCEL
            };
            // No on this dialog leads to the caution dialog instead of closing, which gives the
            // player a second chance to log in.
            _secondConfirm = true;
            ShowYesNoDialog(data);
        }

        public void ShowTrialCautionDialog()
        {
            var data = new UIYesNoDialogData
            {
                Title = "Caution",
                Message = "<color=#CB7553>游客模式</color>\n点击『确认』登录持有游戏的Steam账号以继续剧情，取消将回到标题。",
                YesText = Playmode_Login.CONTINUE,
                NoText = Playmode_Login.CANCEL 
            };
            // Cleared so that No here closes the dialog and, when backToTitle is set, ends the
            // scenario.
            _secondConfirm = false;
            ShowYesNoDialog(data);
        }

        public void ShowDidNotPurchasedDialog()
        {
            var data = new UIYesNoDialogData
            {
                Title = "Error",
                Message = "<color=#CB7553>尚未购买</color>\n点击『确认』打开Steam商店页面，取消将回到标题。",
                YesText = Playmode_Login.CONFIRM,
                NoText = Playmode_Login.CANCEL
            };
            // Always uses the mobile prefab with its own callbacks: Yes opens the store page, No
            // ends the scenario when backToTitle is set, and neither starts a login.
            _popup = UIPopup.GetPopup("YesNoDialogMobile");
            _popup.gameObject.GetComponent<UIYesNoDialog>().SetData(data, () =>
            {
                _popup.Hide(false);
                Application.OpenURL("https://store.steampowered.com/app/668630/Tricolour_Lovestory/");
            }, ()=>
            {
                if (backToTitle)
                {
                    engine.EndScenario();
                }
                _popup.Hide(false);
            });
            _popup.Show(false);
        }

        void ShowYesNoDialog(UIYesNoDialogData data)
        {
            _popup = UIPopup.GetPopup("YesNoDialogMobile");
            _popup.gameObject.GetComponent<UIYesNoDialog>().SetData(data, () =>
            {
                // The login starts before the popup hides; its result arrives later through the
                // two callbacks.
                steamLogin.OnOpen(OnLoginSuccess, OnLoginFailed);
                _popup.Hide(false);
            }, () =>
            {
                if (_secondConfirm)
                {
                    _popup.Hide(false);
                    ShowTrialCautionDialog();
                    return;
                }
                if (backToTitle)
                {
                    engine.EndScenario();
                }
                _popup.Hide(false);
            });
            _popup.Show(false);
        }

        private void OnLoginSuccess()
        {
            Debug.Log("PlayMode: on steam login success");
            UpdateLoginStatus(true);
            if (backToTitle)
            {
                engine.ResumeScenario();
            }
            // On success the title's trial buttons are refreshed and the LoginComplete entry from
            // InfoConfig is shown as feedback.
            engine.HLEngine.PopupManager.ShowFeedback("LoginComplete");
            engine.HLEngine.Title.View.UpdateTrialUI();
        }

        private void OnLoginFailed(int code)
        {
            Debug.Log($"PlayMode: On Steam login failed  code:{code}");
            UpdateLoginStatus(false);
            // Codes -1, 999 and -2 only log and fall through. Code 500 shows the not-purchased
            // dialog and returns early, skipping both the trial-end dialog and the LoginFailed
            // feedback.
            switch (code)
            {
                case -1:
                    Debug.Log("PlayMode: user close uniwebview");
                    break;
                case 999:
                    Debug.Log("PlayMode: login failed code 999");
                    break;
                case -2:
                    Debug.Log("PlayMode: Network error");
                    break;
                case 500:
                    ShowDidNotPurchasedDialog();
                    return;
            }

            // A failure inside a scenario shows the trial-end dialog again, e.g. code -2 logs a
            // network error and then the player is asked again, with No leading to the caution
            // dialog.
            if (backToTitle)
            {
                ShowTrialEndDialog();
            }
            engine.HLEngine.PopupManager.ShowFeedback("LoginFailed");
        }

        public void UpdateLoginStatus(bool login)
        {
            loginMode.SetActive(login);
            trialMode.SetActive(!login);
        }
    }
}
