/// <summary>
/// The data part of a server reply: update and hidden-module switches, and text, the encoded
/// GameDataInfo.
/// </summary>
public class ServerInfoData {
    public int force_update;
    public string alert;
    public string download;
    public int hide;
    public HideModules hide_modules;
    public string text;
}
