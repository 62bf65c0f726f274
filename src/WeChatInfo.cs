/// <summary>
/// The messaging account's login result, read from the login's JSON.
/// </summary>
public class WeChatInfo {
    public string access_token;
    public string unionid;
    public string nickname;
    public string openid;
}
