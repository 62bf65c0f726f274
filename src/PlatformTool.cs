/*
 * Static forwarders that pass user data to the native layer through SystemTool: the uid is sent
 * unchanged, and platformSendUserMessage builds a page address and query string, logs them as JSON
 * and opens the address.
 */
using UnityEngine;

public class PlatformTool
{
    public static PlatformTool _Instance;

    #region 发送相关信息
    public static void platformSendUidMessage(int uid)
    {
        SystemTool.sendUidMessage(uid);
    }
    public static void platformSendUserMessage()
    {

        SendUserInfo sendUserInfo = new SendUserInfo();
        sendUserInfo.UserUrl = "https://support.qq.com/product/137971";
        // UserData is only logged here, because jump2H5 builds its own query string from
        // FlowerConnect.uid.
        sendUserInfo.UserData = ("nickname=" + FlowerConnect.uid.ToString() + "&avatar=" + "https://static.game.example/data/app/img/logo.png" + "&openid=" + FlowerConnect.uid.ToString());
        Debug.Log(JsonUtility.ToJson(sendUserInfo)+"测试");
        SystemTool.jump2H5(sendUserInfo.UserUrl);
    }
    #endregion
}
