/*
 * Sends page-view and click statistics through FlowerConnect and can hand the returned game data
 * to a callback supplied by the caller. Each send method registers its callback in sendCallFun
 * under its own name, and the matching response handler looks it up there.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;


public static class FlowerStatEvent
{
    /// <summary>
    /// Holds at most one callback per event kind. A later registration replaces the earlier one,
    /// and entries are never removed, so a call made without callFun still triggers the last
    /// callback stored for that kind.
    /// </summary>
    public static Dictionary<string,CallSendMsgEventHandler> sendCallFun = new Dictionary<string,CallSendMsgEventHandler>();

    public static void LogStatPageEvent(string path,CallSendMsgEventHandler callFun = null){
        string url = "/pv"; 
        Dictionary<string, string> paramInfo = new Dictionary<string, string>();
        paramInfo["path"] = path;
        Debug.Log("path: "+paramInfo["path"].ToString());

        Debug.Log("LogStatPageEvent: " + url);     
        FlowerConnect.SendMsgForStatEvent(RequestType.GET, url, paramInfo, OnLogStatPageEvent);

        if(callFun != null){
            sendCallFun["LogStatPageEvent"] = callFun;
        }
    }



    /// <summary>
    /// Calls the stored callback only when the parsed response has code 0 and a non-null gameInfo;
    /// any other response is only logged.
    /// </summary>
    public static void OnLogStatPageEvent(string ret){
        Debug.Log("LogStatPageEvent: " + ret);
        ServerInfo ss = FlowerConnect.GetReturnData(ret);
        if(ss.code == 0){
            GameDataInfo gameData = ss.gameInfo;
            if(null != gameData){
                if(sendCallFun.ContainsKey("LogStatPageEvent")){
                    sendCallFun["LogStatPageEvent"](gameData);
                }
            }
        }
    }

    public static void LogStatEvent(string path,string slot_id,string action,Dictionary<string, string> paramInfo = null,CallSendMsgEventHandler callFun = null){
        string url = "/click"; 
        Dictionary<string, string> resultParamInfo = new Dictionary<string, string>();
        // Caller parameters are merged first so the path, slot_id and action assignments below
        // overwrite any keys of the same name.
        if(null != paramInfo){
            resultParamInfo = DictTools.Merge(resultParamInfo,paramInfo);
        }
        resultParamInfo["path"] = path;
        resultParamInfo["slot_id"] = slot_id;
        resultParamInfo["action"] = action;

        Debug.Log("path: "+resultParamInfo["path"].ToString());
        Debug.Log("slot_id: "+resultParamInfo["slot_id"].ToString());
        Debug.Log("action: "+resultParamInfo["action"].ToString());


        Debug.Log("LogStatEvent: " + url);     
        FlowerConnect.SendMsgForStatEvent(RequestType.GET, url, resultParamInfo, OnLogStatEvent);

         if(callFun != null){
            sendCallFun["LogStatEvent"] = callFun;
        }
    }


    /// <summary>
    /// Same rule as OnLogStatPageEvent, but it uses the callback stored under the LogStatEvent key.
    /// </summary>
    public static void OnLogStatEvent(string ret){
        Debug.Log("OnLogStatEvent: " + ret);
        ServerInfo ss = FlowerConnect.GetReturnData(ret);
        if(ss.code == 0){
            GameDataInfo gameData = ss.gameInfo;
            if(null != gameData){
                if(sendCallFun.ContainsKey("LogStatEvent")){
                    sendCallFun["LogStatEvent"](gameData);
                }
            }
        }
    }
}
