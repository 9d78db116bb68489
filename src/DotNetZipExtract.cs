/*
 * Extracts zip archives, either from a file path on a background task or from an in-memory byte
 * array one entry per frame in a coroutine. Both paths resolve the output folder to a full path
 * ending in a separator and skip, with a warning, any entry whose combined path would land outside
 * it. Progress goes through the shared process field, so starting a second extraction replaces the
 * callback of one still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Ionic.Zip;

public class DotNetZipExtract : MonoBehaviour
{
    private Action<float,float> process;

    public void Unzip(string zipFilePath, string outFilePath, Action<float, float> _process = null)
    {
        process = _process;
        DoExtractTask(zipFilePath, outFilePath);
    }
    public void Unzip(byte[] bs, string outFilePath, Action<float, float> _process = null)
    {
        process = _process;
        StartCoroutine(DoExtractTask(bs, outFilePath));
    }

   
    /// <summary>
    /// Yields once after each entry, so a large archive spreads over frames; progress counts
    /// entries processed, skipped ones included, e.g. (3, 10) after the third of ten.
    /// </summary>
    public IEnumerator DoExtractTask(byte []bs,string outFilePath)
    {
        using (ZipFile zip = ZipFile.Read(new MemoryStream(bs)))
        {
            // Entry names are read as UTF-8 here; the path-based overload does not set this.
            zip.AlternateEncoding = System.Text.Encoding.UTF8;
            string baseFolder = GetBaseFolder(outFilePath);
            int i = 0;
            foreach (ZipEntry ze in zip.Entries)
            {
                if (IsInsideFolder(baseFolder, ze.FileName))
                {
                    ze.Extract(outFilePath, ExtractExistingFileAction.OverwriteSilently);
                }
                else
                {
                    Debug.LogWarning("跳过解压条目:" + ze.FileName);
                }
                process?.Invoke(++i,zip.Count);
                yield return null;
            }
        }
    }

    /// <summary>
    /// 解压缩文件
    /// </summary>
    /// <param name="zipFilePath">压缩包路径：绝对路径</param>
    /// <param name="outFilePath">解压后文件所存路径</param>
    public async void DoExtractTask(string zipFilePath, string outFilePath)
     {
        Debug.Log("开始解压:" + zipFilePath);
        using (ZipFile zip = ZipFile.Read(zipFilePath))
        {  
            string baseFolder = GetBaseFolder(outFilePath);
            // Outside entries are gathered first and removed in a second loop, because removing
            // from zip.Entries while enumerating it would disturb that loop.
            List<ZipEntry> outside = new List<ZipEntry>();
            foreach (ZipEntry ze in zip.Entries)
            {
                if (!IsInsideFolder(baseFolder, ze.FileName))
                {
                    outside.Add(ze);
                }
            }
            foreach (ZipEntry ze in outside)
            {
                Debug.LogWarning("跳过解压条目:" + ze.FileName);
                zip.RemoveEntry(ze);
            }
            // ExtractAll runs inside Task.Run, so this handler and the progress callback it calls
            // run on that worker thread, not Unity's main thread.
            zip.ExtractProgress += ZipOnExtractProgress;
            // The using block disposes zip only after the awaited extraction has finished.
            await Task.Run(() =>
            {
                zip.ExtractAll(outFilePath, ExtractExistingFileAction.OverwriteSilently);
            });
        }
    }
    /// <summary>
    /// Null or empty means the current directory; e.g. "data" with working directory "/app" gives
    /// "/app/data/", and the trailing separator stops "/app/data2/x" from passing the prefix check.
    /// </summary>
    private static string GetBaseFolder(string outFilePath)
    {
        string full = Path.GetFullPath(string.IsNullOrEmpty(outFilePath) ? "." : outFilePath);
        if (!full.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            full += Path.DirectorySeparatorChar;
        }
        return full;
    }

    /// <summary>
    /// An entry named "../evil.txt" under "/app/data/" normalizes to "/app/evil.txt", which lacks
    /// the prefix and is rejected; the ordinal comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string entryName)
    {
        string target = Path.GetFullPath(Path.Combine(baseFolder, entryName));
        return target.StartsWith(baseFolder, StringComparison.Ordinal);
    }

    private void ZipOnExtractProgress(object sender, ExtractProgressEventArgs e)
    {
        // Only events with both byte counts at zero and a nonzero entry total are forwarded, which
        // filters out byte-level progress.
        if (e.BytesTransferred == 0 && e.TotalBytesToTransfer == 0 && e.EntriesTotal != 0)
        {
            process?.Invoke(e.EntriesExtracted,e.EntriesTotal);
        }
    }


    void Start()
    {

    }

}
