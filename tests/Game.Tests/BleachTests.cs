/*
 * Calls BleachBypass's non-public OnRenderImage twice. At Amount 0 it must blit the source
 * straight to the destination with no material. At Amount 0.6 it must blit through a material
 * using the Hidden/Colorful/Bleach Bypass shader with _Amount set to 0.6.
 */
using System.Reflection;
using Colorful;
using UnityEngine;
using Xunit;

// The bleach bypass image effect.
public class BleachTests : PlayerTest
{
    [Fact]
    public void BlitsPlainlyAtZeroElseThroughItsMaterial()
    {
        var bleach = Build.Add<BleachBypass>("Camera");
        var render = typeof(BleachBypass).GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic);
        RenderTexture src = new RenderTexture(), dst = new RenderTexture();
        // Each blit is recorded as a (source, destination, material) tuple, so the list is emptied
        // first to put the two calls below at indices 0 and 1.
        Graphics.Blits.Clear();
        bleach.Amount = 0;
        render.Invoke(bleach, new object[] { src, dst });
        bleach.Amount = 0.6f;
        render.Invoke(bleach, new object[] { src, dst });
        Assert.Equal((src, dst, (Material)null), Graphics.Blits[0]);
        var (s, d, mat) = Graphics.Blits[1];
        Assert.Equal((src, dst, "Hidden/Colorful/Bleach Bypass", 0.6f), (s, d, mat.shader.name, mat.GetFloat("_Amount")));
    }
}
