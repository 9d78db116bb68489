using System;
using UnityEngine;

/// <summary>
/// Any failure while zipping is logged and swallowed, so callers get no error back.
/// </summary>
public static class DotNetZipCompressTool
{
    /// <summary>
    /// 压缩文件，或内部有一个文件
    /// </summary>
    /// <param name="dir">绝对路径</param>
    /// <param name="outputFilePath">绝对路径，压缩完成后的文件所在的路径，包括文件名</param>
    public static void InZipFile(string dir, string outputFilePath)
    {
        try
        {
            // Disposed when the try block ends, also when Save throws.
            using Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile(outputFilePath);
            Debug.Log(dir);
            // AddItem takes either a file or a folder path.
            zipFile.AddItem(dir);
            zipFile.Save();

        }
        catch (Exception e)
        {
            Debug.Log("异常为：" + e);
        }

    }
}
