/*
 * Data record for one video entry, with titles keyed by string.
 */
using System.Collections.Generic;

public class HLVideoData 
{
    
    public string param;

    public Dictionary<string,string> title;
    public bool isUnlocked;
    public string image;
    public string bgm;
}
