/*
 * Builds the boot scene in code: an inactive root holds HLUpdate and the slider, slider text, web
 * request, zip extractor and tips objects it is wired to, and the root is switched on only after
 * every field is set.
 */
using UnityEngine.UI;
using B = Build;

/// <summary>The boot scene: HLUpdate fetches the resource packs, then loads the game scene.</summary>
public static class BootScene
{
    public static HLUpdate Build(string updateUrl, bool openUpdate)
    {
        var root = B.Object("Boot", null, false).transform;
        var update = B.Add<HLUpdate>("HLUpdate", root);
        update.updateUrl = updateUrl;
        update.OpenUpdate = openUpdate;
        update.slider = B.Add<Slider>("Slider", root);
        update.sliderText = B.Text("SliderText", update.slider.transform);
        update.webRequest = B.Add<HLWebRequest>("HLWebRequest", root);
        update.z = B.Add<DotNetZipExtract>("DotNetZipExtract", root);
        update.tipsUI = B.Add<HLTipsUI>("HLTipsUI", root);
        update.tipsUI.tips = B.Text("Tips", update.tipsUI.transform).gameObject;
        // Activation comes last so nothing under the root runs Awake or OnEnable before all
        // HLUpdate fields are assigned.
        root.gameObject.SetActive(true);
        return update;
    }
}
