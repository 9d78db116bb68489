/*
 * Builds archives with DotNetZipCompressTool or Ionic.Zip and unpacks them with DotNetZipExtract,
 * from bytes or from a file, into folders under the persistent data path. Progress arrives as
 * current and total entry counts. The byte path reports its first step during the call and the
 * rest on the next frame. The file path finishes without frame steps, so those tests collect
 * reports in a ConcurrentQueue and spin-wait.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ionic.Zip;
using UnityEngine;
using Xunit;

// DotNetZipCompressTool makes archives, DotNetZipExtract unpacks them with progress and skips entries leaving the folder;
// a missing archive is logged on the frame loop and the process goes on.
public class ZipTests : PlayerTest
{
    string Dir(string name) => Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, name)).FullName;

    string Zip => Path.Combine(Application.persistentDataPath, "a.zip");

    [Fact]
    public void ArchivesAFolderAndExtractsItFromBytesAndFromAFile()
    {
        string src = Dir("src"), fromBytes = Dir("bytes"), fromFile = Dir("file");
        File.WriteAllText(Path.Combine(src, "a.txt"), "A");
        File.WriteAllText(Path.Combine(src, "b.txt"), "B");
        DotNetZipCompressTool.InZipFile(src, Zip);
        var z = Build.Add<DotNetZipExtract>("z");

        var steps = new List<string>();
        z.Unzip(File.ReadAllBytes(Zip), fromBytes, (c, t) => steps.Add(c + "/" + t));
        // With two entries, the 1/2 report comes during the call and 2/2 only after one frame.
        Assert.Equal(new[] { "1/2" }, steps);
        HostPlayer.Step();
        Assert.Equal(new[] { "1/2", "2/2" }, steps);
        Assert.Equal("B", File.ReadAllText(Path.Combine(fromBytes, "b.txt")));

        // A missing archive surfaces as a FileNotFoundException on the next frame, and nothing is
        // written.
        z.Unzip(Path.Combine(src, "missing.zip"), fromFile);
        HostPlayer.Step();
        Assert.IsType<FileNotFoundException>(Assert.Single(HostPlayer.Exceptions));
        Assert.Empty(Directory.GetFiles(fromFile));

        var reports = new ConcurrentQueue<string>();
        z.Unzip(Zip, fromFile, (c, t) => reports.Enqueue(c + "/" + t));
        Assert.True(SpinWait.SpinUntil(() => reports.Contains("2/2"), 5000));
        Assert.Equal("A", File.ReadAllText(Path.Combine(fromFile, "a.txt")));
    }

    [Fact]
    public void SkipsAnEntryLeavingTheFolder()
    {
        using (var zip = new ZipFile())
        {
            zip.AddEntry("in.txt", "in");
            // The ../x.txt entry points outside the target folder. The byte path skips it but
            // still counts it, reaching 2/2, while the file path reports only 1/1.
            zip.AddEntry("../x.txt", "x");
            zip.Save(Zip);
        }
        var z = Build.Add<DotNetZipExtract>("z");
        var done = new ConcurrentQueue<string>();
        z.Unzip(File.ReadAllBytes(Zip), Dir("bytes"), (c, t) => done.Enqueue("bytes " + c + "/" + t));
        HostPlayer.Step();
        z.Unzip(Zip, Dir("file"), (c, t) => done.Enqueue("file " + c + "/" + t));
        Assert.True(SpinWait.SpinUntil(() => done.Contains("file 1/1"), 5000));

        Assert.Contains("bytes 2/2", done);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "bytes", "in.txt")));
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "file", "in.txt")));
        // No x.txt appears anywhere under the data path.
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "x.txt", SearchOption.AllDirectories));
    }
}
