/*
 * Reply shapes with a code and message; the download reply also carries md5Info and archiveData.
 */
using System;
using UnityEngine;



[Serializable]
public class UploadBack
{
    public int code;
    public string message;
}

public class DownLoadBack
{
    public int code;
    public string message;
    public string md5Info;
    public string archiveData;
}
