using System;
using System.IO;
using UnityEngine;

/// <summary>Each test starts on an empty stand-in player with its own persistent data folder and no stored steamID.</summary>
public abstract class PlayerTest : IDisposable
{
    protected PlayerTest()
    {
        HostPlayer.Reset();
        PlayerPrefs.SetString("steamID", "");
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "hl-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    public virtual void Dispose()
    {
        HostPlayer.Reset();
        try
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
        catch (IOException)
        {
        }
    }
}
