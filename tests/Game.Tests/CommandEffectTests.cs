/*
 * Runs AdvCommandSendMessageByName commands against the AdvCommandExtend object and checks the
 * blur, bloom, camera and RawImage state they leave. Each command is built by Run and handed to
 * the engine. The host player's frame loop is then stepped or run for a set time so that tweens
 * and per-frame material updates can act. The effect properties are looked up again on every read,
 * so they follow components that are destroyed during a test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

// AdvCommandExtend and HLImageEffect run by SendMessageByName commands on object "AdvCommandExtend".
public class CommandEffectTests : PlayerTest
{
    readonly MainScene s;
    Blur blur => s.CommandExtend.SpriteCameraGameObject.GetComponentInChildren<Blur>();
    Bloom bloom => s.CommandExtend.SpriteCameraGameObject.GetComponentInChildren<Bloom>();
    Camera camera => s.ImageEffect.spriteCamera;
    /// <summary>
    /// Each child of the graphic manager is treated as a layer whose first child's first child
    /// carries the RawImage; GetChild throws on a layer without that depth.
    /// </summary>
    RawImage[] images => s.System.graphicManager.transform.Cast<Transform>().Select(l => l.GetChild(0).GetChild(0).GetComponent<RawImage>()).ToArray();

    public CommandEffectTests()
    {
        s = MainScene.Create("http://127.0.0.1:1/");
        HostPlayer.Step();
    }

    /// <summary>
    /// Only the Arg3, Arg4 and Arg6 cells are filled. A null argument leaves its cell empty, which
    /// the second test uses to reach the defaults.
    /// </summary>
    void Run(string method, string arg3 = null, string arg4 = null, string arg6 = null)
    {
        s.Engine.RunCommand(new AdvCommandSendMessageByName("AdvCommandExtend", method)
        {
            [AdvColumnName.Arg3] = arg3, [AdvColumnName.Arg4] = arg4, [AdvColumnName.Arg6] = arg6
        });
    }

    string Shown => s.CommandExtend.characterScrollViewer.contents.Single(c => c.activeSelf).name;

    [Fact]
    public void CommandsSetBlurTweenBlurAndBloomToggleGalleryViewerAndOldPhoto()
    {
        Run("BlurSize", "3");
        Assert.Equal(3, blur.blurSize);
        // BlurTime reads its cells as start 4, end 1, duration 1, so the blur is 4 at once.
        // BloomTime reads start 1, end 3, duration 2, so the intensity is 1 at once.
        Run("BlurTime", "4", "1", "1");
        Run("BloomTime", "1", "3", "2");
        Assert.True(blur.blurSize == 4 && bloom.intensity == 1);
        // At 1.1 s the one-second blur tween has ended while the two-second bloom tween is still
        // midway, hence the open range.
        HostPlayer.Run(1.1f);
        Assert.Equal(1, blur.blurSize);
        Assert.InRange(bloom.intensity, 1.1f, 2.9f);
        HostPlayer.Run(1f);
        Assert.Equal(3, bloom.intensity);
        Run("BlurSize", "2.5");
        Run("BloomTime", "0.5", "1.5", "0.5");
        Assert.True(blur.blurSize == 2.5f && bloom.intensity == 0.5f);
        HostPlayer.Run(0.6f);
        Assert.Equal(1.5f, bloom.intensity);
        Run("VideoPlayStart");
        Assert.False(s.CommandExtend.VideoGallery.activeSelf);
        Run("VideoPlayEnd");
        Assert.True(s.CommandExtend.VideoGallery.activeSelf);
        Run("CharacterViewer", "右");
        Assert.Equal("右", Shown);

        Run("OldPhoto", "On");
        HostPlayer.Step();
        Assert.Equal("Custom/OldPhoto", camera.replacementShader.name);
        // The material kept here must be the same object one frame later, so the per-frame update
        // leaves an existing OldPhoto material in place.
        var kept = images[1].material;
        HostPlayer.Step();
        Assert.Same(kept, images[1].material);
        // Clearing one material checks that the next frame puts the OldPhoto material back on that
        // image.
        images[0].material = null;
        HostPlayer.Step();
        Assert.All(images, i => Assert.Equal("Custom/OldPhoto", i.material.shader.name));
        Run("OldPhoto", "Dim");
        HostPlayer.Step();
        Assert.Equal(3, images.Count(i => i.material != null));
        // After Off, a Dim command must neither restore the replacement shader nor leave any image
        // material set.
        Run("OldPhoto", "Off");
        Run("OldPhoto", "Dim");
        HostPlayer.Step();
        Assert.NotEqual("Custom/OldPhoto", camera.replacementShader?.name);
        Assert.All(images, i => Assert.Null(i.material));
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void EmptyCellsTakeDefaultsAndTweensWithoutTheEffectDoNothing()
    {
        // With no cells, BlurSize falls back to 2. BlurTime and BloomTime start at 0 and reach 2
        // within 1.1 s.
        Run("BlurSize");
        Assert.Equal(2, blur.blurSize);
        Run("BlurTime");
        Run("BloomTime");
        Assert.True(blur.blurSize == 0 && bloom.intensity == 0);
        HostPlayer.Run(0.5f);
        Assert.InRange(blur.blurSize, 0.5f, 1.9f);
        HostPlayer.Run(0.6f);
        Assert.True(blur.blurSize == 2 && bloom.intensity == 2);
        Run("CharacterViewer", "左");
        // An empty CharacterViewer cell shows 中 even after 左 was chosen.
        Run("CharacterViewer");
        Assert.Equal("中", Shown);
        Run("OldPhoto");
        HostPlayer.Step();
        Assert.Equal("Custom/OldPhoto", camera.replacementShader.name);

        // With both effect components destroyed, the tween commands must run without recording an
        // exception.
        Object.Destroy(blur);
        Object.Destroy(bloom);
        Run("BlurTime", "1");
        Run("BloomTime", "1");
        Assert.Empty(HostPlayer.Exceptions);
    }
}
