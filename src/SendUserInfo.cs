/// <summary>
/// The feedback page's address and the user data sent with it.
/// </summary>
public class SendUserInfo {
    public string UserUrl;
    public string UserData;
}
