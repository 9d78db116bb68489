/// <summary>
/// Data record for one voice line; strings default to empty and thumbIndex to -1.
/// </summary>
public class HLVoiceData
{
    public string indexKey = "";

    public string name = "";

    public string text = "";
    public string voice = "";

    public int thumbIndex = -1;

    public string comment = "";

    public string characterLabel = "";
}
