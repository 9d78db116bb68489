/*
 * Writes a stand-mode config JSON to a temporary file, loads it through
 * AdvStandModeDefaultConfigLoader and checks the characters, levels, times and backgrounds it
 * parsed. Because the file is read when the loader is made, it can be deleted at once, and a
 * second loader on the same path must throw FileNotFoundException.
 */
using System.IO;
using Xunit;

// The default stand mode config is read from a file when the loader is made.
public class StandModeDefaultConfigTests
{
    [Fact]
    public void ReadsCharactersLevelsTimesAndBackgroundsAndThrowsForAMissingFile()
    {
        string path = Path.Combine(Path.GetTempPath(), "standmode-default-" + System.Guid.NewGuid() + ".json");
        File.WriteAllText(path, "{\"characters\":{\"迟菓\":{\"name\":\"迟菓\",\"levels\":[\"c1\",\"c2\"],\"disableYMove\":true}},"
            + "\"timelist\":[\"am\",\"pm\",\"n\"],\"bglist\":[[\"bg01a\",\"bg01b\"],[\"bg02a\"]]}");

        // The config is read in the constructor, so deleting the file afterwards does not affect
        // it.
        var config = new AdvStandModeDefaultConfigLoader(path).config;
        File.Delete(path);

        Assert.Equal(new[] { "c1", "c2" }, config.characters["迟菓"].levels);
        Assert.True(config.characters["迟菓"].disableYMove);
        Assert.Equal(new[] { "am", "pm", "n" }, config.timelist);
        Assert.Equal(2, config.bglist.Count);
        Assert.Equal("bg02a", config.bglist[1][0]);
        Assert.Throws<FileNotFoundException>(() => new AdvStandModeDefaultConfigLoader(path));
    }
}
