using UnityEngine;

namespace Utage.HL
{
    /// <summary>
    /// CG viewer: each variant change writes cgmode_&lt;tag&gt; and jumps to the label that redraws
    /// the CG.
    /// </summary>
    public class CgMode : MonoBehaviour
    {
        public AdvEngine engine;
        public string scenarioLabel = "CgModeDiff";

        private const string ParamKeyPrefix = "cgmode_";

        public void OnTaggedDiffItemValueChanged(string tagName, string value)
        {
            engine.Param.SetParameterString(ParamKeyPrefix + tagName, value);
            engine.JumpScenario(scenarioLabel);
        }
    }
}
