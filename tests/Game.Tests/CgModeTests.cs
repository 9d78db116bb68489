using System.Collections.Generic;
using UnityEngine;
using Utage;
using Utage.HL;
using Xunit;

// J4: a CG variant item steps, wraps and chooses on its value page; CgMode writes cgmode_<tag> and jumps.
public class CgModeTests : PlayerTest
{
    [Fact]
    public void VariantItemWrapsBothWaysAndItsValuePageChoosesAndCgModeJumps()
    {
        var root = Build.Object("Cg").transform;
        var cg = Build.Add<CgMode>("CgMode", root);
        var engine = cg.engine = Build.Add<AdvEngine>("AdvEngine", root);
        var item = Build.Add<CgModeTaggedDiffItem>("Item", root);
        item.tagName = "face";
        item.cgMode = cg;
        item.text = Build.Text("Text", item.transform);
        item.prevButton = Build.Button("Prev", item.transform, item.OnPrevButtonClick);
        item.nextButton = Build.Button("Next", item.transform, item.OnNextButtonClick);
        var page = item.ValuePage = Build.Add<CgModeDiffValuePage>("Page", root, false);
        page.listView = Build.Add<ScrollListView>("List", page.transform);
        page.listView.content = page.listView.transform;
        page.listView.itemPrefab = Build.Button("Value", Build.Object("Prefabs", root, false).transform).gameObject;
        item.Init(new List<string> { "a", "b", "c" }, true);
        HostPlayer.Step();

        void Is(string value, string text, int jumps)
        {
            Assert.Equal(value, engine.Param.GetParameterString("cgmode_face"));
            Assert.Equal(text, item.text.text);
            Assert.Equal(jumps, engine.JumpedLabels.FindAll(l => l == "CgModeDiff").Count);
        }
        item.prevButton.onClick.Invoke();
        Is("c", "03", 1);
        item.nextButton.onClick.Invoke();
        Is("a", "01", 2);
        item.OnValueButtonClick();
        Assert.Equal("02", page.listView.transform.GetChild(1).GetComponentInChildren<UnityEngine.UI.Text>().text);
        page.listView.transform.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Is("b", "02", 3);
        Assert.False(page.gameObject.activeSelf);
    }
}
