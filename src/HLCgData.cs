/// <summary>
/// Plain holder for an image string, a name string and integer progress.
/// </summary>
public class HLCgData
{
    public string image;
    public int progress;
    public string name;

}
