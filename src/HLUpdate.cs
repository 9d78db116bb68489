/*
 * Runs a startup resource update before loading the main scene, or loads the other scene directly
 * when OpenUpdate is off. UpdateStep is a polling coroutine that reads the local version file,
 * then the server's version list, then downloads and unzips each newer package in order, then
 * rewrites the local version and loads the scene. The request callbacks set boolean step flags,
 * and the coroutine waits on those flags. GetSuccessBack tells the local and server responses
 * apart only by which flag is still false, so the two requests must run one after the other. Any
 * failure stops every coroutine and restarts the sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HLUpdate : MonoBehaviour
{
    [Header("开启更新登陆流程")]
    public bool OpenUpdate;
    public string updateUrl = "http://203.0.113.10:6868/";
    string perUrl;
    string ver;

    public Text sliderText;
    public Slider slider;

    public HLWebRequest webRequest;
    public HLTipsUI tipsUI;

    bool getLocalVerStep;
    bool getSerVerStep;

    bool UnZipStep;
    bool UpdateComplete;

    string curVer;

    /// <summary>
    /// Package names newer than curVer, in server order; GetNeedUpdateVer fills it, and DownLoadRes
    /// and WriteVersion read it.
    /// </summary>
    List<string> needUpdateVer;


    public DotNetZipExtract z;

    /// <summary>
    /// True while one package is downloading or unzipping; DownLoadRes waits on it, so packages are
    /// handled strictly one at a time.
    /// </summary>
    bool UnZipIng;
    int unZipComplteCnt;

    private void Awake()
    {
        ver = "version.ver";
        // The version file and the packages are read from and written to the persistent data
        // folder.
        perUrl = Application.persistentDataPath + "/";

    }

    // Start is called before the first frame update
    void Start()
    {
        if (OpenUpdate)
        {
            StartUpdate();
        }
        else
        {
            SceneManager.LoadScene("HLSunny");
        }
    }

    void StartUpdate()
    {
        //get local version
        StartCoroutine(UpdateStep());
    }

    IEnumerator UpdateStep()
    {
        if (System.IO.File.Exists(perUrl + ver))
        {
            StartCoroutine(HLWebRequest.instance.Get("file://" + perUrl + ver, pr =>
              {
                  SetSlider(pr, "正在读取本地版本...");
              }, GetSuccessBack, GetFailBack));
        }
        else
        {
            // With no local version file, curVer stays empty, which makes GetNeedUpdateVer queue
            // every package on the server list.
            getLocalVerStep = true;
        }

        while (!getLocalVerStep)
        {
            yield return new WaitForSeconds(1);
        }

        // The server list is at updateUrl plus the same file name; its success goes to
        // GetNeedUpdateVer because getLocalVerStep is already true.
        StartCoroutine(HLWebRequest.instance.Get((updateUrl + ver), pr =>
         {
             SetSlider(pr, "正在读取服务器版本...");
         }, GetSuccessBack, GetFailBack));


        //等待读取服务器最新资源包版本
        while (!getSerVerStep)
        {
            yield return new WaitForSeconds(1);
        }

        //下载所有资源包
        StartCoroutine(DownLoadRes());

        //等待解压缩
        while (!UnZipStep)
        {
            yield return null;
        }

        // Runs only after the download loop has finished, so the recorded version names the last
        // package that was unzipped.
        WriteVersion();

        while (!UpdateComplete)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1);

        SceneManager.LoadScene("HLSunnyMobile");
    }

    IEnumerator DownLoadRes()
    {
        int idx = 1;
        while (idx <= needUpdateVer.Count)
        {
            // idx is one-based for the progress text, so the list index is idx minus one.
            string item = needUpdateVer[idx - 1];
            UnZipIng = true;
            StartCoroutine(HLWebRequest.instance.Get((updateUrl + item), pr =>
            {
                // The lambdas capture the variable idx, not a copy; idx only advances after
                // UnZipIng clears, so the texts name the package being handled.
                SetSlider(pr, $"下载第{idx}资源包:{pr:p1}");
            }, bs =>
              {
                  StartCoroutine(DownloadResSuccessCallBack(idx, bs));
              }, DownloadResFailedCallBack));

            while (UnZipIng)
            {
                yield return null;
            }
            idx++;

            // curVer advances only after a package is fully unzipped, so WriteVersion records the
            // last completed package.
            curVer = item;

            yield return new WaitForSeconds(0.5f);


        }
        UnZipStep = true;
    }

    IEnumerator DownloadResSuccessCallBack(int idx, byte[] bs)
    {
        SetSlider(1, $"第{idx}个资源包下载完成");
        // A short pause keeps the download-complete text visible before unzip progress replaces
        // it.
        yield return new WaitForSeconds(0.5f);
        //保存一个包
        z.Unzip(bs, Application.persistentDataPath, (c, t) =>
        {
            // The Unzip callback reports done and total counts; equal counts mean the package is
            // finished, which releases the wait in DownLoadRes.
            if (c == t)
            {
                SetSlider(1, $"第{idx}个资源包解压完成");
                UnZipIng = false;
            }
            else
            {
                SetSlider(c / t, $"正在解压第{idx}个压缩包({c / t:P1})");
            }
        });
    }

    void DownloadResFailedCallBack(string error)
    {
        GetFailBack("下载失败：" + error);
    }

    void SetSlider(float process, string tex)
    {
        slider.value = process;
        // Text is assigned only when it changes, since progress callbacks fire repeatedly with the
        // same label.
        if (tex != sliderText.text)
        {
            sliderText.text = tex;
        }
    }

    public void GetSuccessBack(byte[] bytes)
    {
        // The first success after a reset is the local version file; the next one is the server
        // list.
        if (!getLocalVerStep)
        {
            curVer = System.Text.Encoding.UTF8.GetString(bytes);
            getLocalVerStep = true;
        }
        else if (!getSerVerStep)
        {
            GetNeedUpdateVer(bytes);
            getSerVerStep = true;

        }

    }

    public void GetFailBack(string error)
    {
        // Stopping every coroutine also abandons any download or unzip in progress before the
        // restart from the local version read.
        StopAllCoroutines();
        tipsUI.ShowTips(error, HLTipsUI.TipsType.error);
        // Only these two flags are cleared, which is what GetSuccessBack needs to route the
        // restarted responses.
        getLocalVerStep = getSerVerStep = false;
        StartUpdate();
    }

    //获取需要更新的资源包
    void GetNeedUpdateVer(byte[] by)
    {
        needUpdateVer = new List<string>();

        string s = System.Text.Encoding.UTF8.GetString(by);
        //如果是空情况需要从第一个版本压缩包开始下载
        bool IsDownload = false;
        if (s != null)
        {
            // Splitting on CR and LF separately turns CRLF line endings into empty entries, which
            // the null-or-empty check skips.
            string[] sArray = s.Split(new char[] { '\r', '\n' });

            foreach (string item in sArray)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    if (string.IsNullOrEmpty(curVer))//如果当前版本為空則從第一個版本開始
                    {
                        IsDownload = true;
                    }
                    else//否則從當前版本的下一個開始
                    {
                        // The line equal to curVer switches queuing on but is itself skipped; for
                        // the list 1.0, 1.1, 1.2 and curVer 1.1, only 1.2 is queued, and a curVer
                        // absent from the list queues nothing.
                        if (item == curVer)
                        {
                            IsDownload = true;
                            continue;
                        }
                    }

                    if (IsDownload)
                    {
                        needUpdateVer.Add(item);
                        Debug.Log("need update zip：" + item);
                    }

                }

            }
        }

    }

    /// <summary>
    /// Writes curVer with no line break, so a later comparison against server lines matches
    /// exactly, then deletes any package files still stored under their list names.
    /// </summary>
    void WriteVersion()
    {
        //写入本地版本
        System.IO.File.WriteAllText(perUrl + ver, curVer);
        foreach (string item in needUpdateVer)
        {
            if (System.IO.File.Exists(perUrl + item))//删除压缩包
            {
                System.IO.File.Delete(perUrl + item);
            }
        }
        UpdateComplete = true;
    }

    // Update is called once per frame
    void Update()
    {

    }


}
