using UnityEngine;

namespace Utage.HL
{
    /// <summary>
    /// The game's additions on the engine's object; pausing stops the scenario player and the
    /// moving comments together.
    /// </summary>
    public class HLEngine : MonoBehaviour
    {
        public PopupManager PopupManager;
        public AdManager AdManager;
        public HLTitleScenario Title;
        public AdvDanmakuManager DanmakuManager;

        public AdvEngine Engine => GetComponent<AdvEngine>();

        public void Pause()
        {
            Engine.ScenarioPlayer.Pause();
            if (DanmakuManager != null)
            {
                DanmakuManager.Pause();
            }
        }

        public void Resume()
        {
            Engine.ScenarioPlayer.Resume();
            if (DanmakuManager != null)
            {
                DanmakuManager.Resume();
            }
        }
    }
}
