/*
 * Builds the boot scene against a local StandInServer holding two zipped packs. It checks that
 * HLUpdate downloads the packs missing locally, unzips them into the persistent data folder,
 * records the newest in version.ver and then loads a game scene. Serve writes the packs and
 * optionally the list file, clears the loaded-scene record and starts the server. Fetched reads
 * the request paths the server has logged, and Dispose stops it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The boot scene's HLUpdate downloads the missing resource packs from the stand-in server, unzips them and loads the game.
public class UpdaterTests : PlayerTest
{
    StandInServer server;

    StandInServer Serve(bool withList)
    {
        // Each pack holds two text entries whose content is the pack's name, and version.ver lists
        // both packs in order with CRLF line ends.
        string dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "server")).FullName;
        foreach (var n in new[] { "v1", "v2" })
        {
            using var zip = new ZipFile();
            zip.AddEntry(n + ".txt", n);
            zip.AddEntry(n + "b.txt", n);
            zip.Save(Path.Combine(dir, n + ".zip"));
        }
        if (withList)
        {
            File.WriteAllText(Path.Combine(dir, "version.ver"), "v1.zip\r\nv2.zip\r\n");
        }
        // Clearing the record lets the checks see only scenes loaded by this boot.
        SceneManager.LoadedScenes.Clear();
        return server = new StandInServer(dir).Start(0);
    }

    string Local(string file) => Path.Combine(Application.persistentDataPath, file);

    List<string> Fetched() => server.Requests.Select(r => r.Path).ToList();

    public override void Dispose()
    {
        server?.Stop();
        base.Dispose();
    }

    [Fact]
    public void DownloadsAndUnzipsBothPacksWithProgressThenLoadsTheGame()
    {
        var update = BootScene.Build(Serve(true).FilesUrl, true);
        var values = new List<float>();
        update.slider.onValueChanged.AddListener(values.Add);
        var texts = new HashSet<string>();

        // Collects every slider text shown, and stops once a text repeats and the game scene is
        // loaded.
        Assert.True(HostPlayer.RunUntil(() => !texts.Add(update.sliderText.text) && SceneManager.LoadedScenes.Contains("HLSunnyMobile"), 60));

        Assert.Equal("v1", File.ReadAllText(Local("v1.txt")));
        Assert.Equal("v2", File.ReadAllText(Local("v2.txt")));
        // The local list ends up holding only the newest pack name.
        Assert.Equal("v2.zip", File.ReadAllText(Local("version.ver")));
        Assert.Contains(values, v => v > 0 && v < 1);
        Assert.Contains(texts, t => t.StartsWith("正在解压第2个压缩包"));
    }

    [Fact]
    public void RetriesWithATipUntilTheListComesThenFetchesOnlyNewerPacksAndSkipsAllWhenOff()
    {
        // With v1.zip already recorded locally and no list on the server, the boot retries, making
        // at least two requests, and shows a red tip.
        File.WriteAllText(Local("version.ver"), "v1.zip");
        var tips = BootScene.Build(Serve(false).FilesUrl, true).tipsUI.transform;
        Assert.True(HostPlayer.RunUntil(() => Fetched().Count >= 2 && tips.Cast<Transform>().Any(t => t.gameObject.activeSelf && t.GetComponent<Text>().color.Equals(Color.red)), 60));
        string pack = Path.Combine(Application.persistentDataPath, "server", "v2.zip");
        // The second pack is held back so its download fails after the list appears. The update
        // must then request v2.zip a second time before the pack is restored.
        File.Move(pack, pack + ".held");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "server", "version.ver"), "v1.zip\r\nv2.zip\r\n");
        Assert.True(HostPlayer.RunUntil(() => Fetched().Count(p => p == "/files/v2.zip") == 2, 60)); // a failed pack restarts the update
        File.Move(pack + ".held", pack);
        Assert.True(HostPlayer.RunUntil(() => SceneManager.LoadedScenes.Contains("HLSunnyMobile"), 60));
        Assert.Equal("/files/v2.zip", Fetched().Last());
        Assert.Equal("v2.zip", File.ReadAllText(Local("version.ver")));
        // Only v2.zip is fetched, so v1.txt is never extracted.
        Assert.False(File.Exists(Local("v1.txt")));
        HostPlayer.Step(); // the loaded scene replaces the boot scene

        // With the update turned off, the boot skips downloading and loads the HLSunny scene on
        // the next frame.
        BootScene.Build("http://127.0.0.1:9/", false);
        HostPlayer.Step();
        Assert.Equal("HLSunny", SceneManager.LoadedScenes.Last());
    }
}
