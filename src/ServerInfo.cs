/// <summary>
/// A server reply: code 0 is success, otherwise msg tells why. gameInfo is not in the reply's
/// JSON; GetReturnData fills it from data.text.
/// </summary>
public class ServerInfo {
    public int code;
    public string msg;
    public ServerInfoData data;
    public GameDataInfo gameInfo;
}
