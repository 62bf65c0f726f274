using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public delegate void CallEventHandler(string ret);
public delegate void CallSendMsgEventHandler(GameDataInfo info);

/// <summary>
/// Sends the game's HTTP requests; the reply text, or RetError when the request fails, reaches the
/// callback on the main thread from a coroutine.
/// </summary>
public class HttpConnect : MonoBehaviour {
    public static HttpConnect Instance;

    /// <summary>
    /// What the callback gets instead of a reply when the request fails.
    /// </summary>
    public static string RetError = "HttpConnect.RetError";

    /// <summary>
    /// One connection to the server, so the requests reach it, and their replies come back, in the order sent.
    /// </summary>
    private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 1 });

    void Awake() {
        Instance = this;
    }

    public void SendRequestMessage(string url, RequestType type, Dictionary<string, string> param, CallEventHandler call, bool showLoading) {
        StartCoroutine(Request(url, type, param, call, showLoading));
    }

    IEnumerator Request(string url, RequestType type, Dictionary<string, string> param, CallEventHandler call, bool showLoading) {
        if (showLoading) {
            FlowerConnect.ShowLoadingPopup();
        }
        Task<string> task = Send(url, type, param);
        // As in Unity, a reply never lands in the frame that sent it.
        do {
            yield return null;
        } while (!task.IsCompleted);
        if (showLoading) {
            FlowerConnect.CloseLoadingPopup();
        }
        string ret = RetError;
        if (task.Status == TaskStatus.RanToCompletion) {
            ret = task.Result;
        } else {
            Debug.Log("HttpConnect " + url + ": " + (task.Exception != null ? task.Exception.GetBaseException().Message : "canceled"));
        }
        call(ret);
    }

    /// <summary>
    /// GET puts the parameters in the query string, POST sends them as a form.
    /// </summary>
    static async Task<string> Send(string url, RequestType type, Dictionary<string, string> param) {
        HttpResponseMessage response;
        if (type == RequestType.GET) {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> kv in param) {
                pairs.Add(Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? ""));
            }
            response = await client.GetAsync(pairs.Count > 0 ? url + "?" + string.Join("&", pairs) : url);
        } else {
            response = await client.PostAsync(url, new FormUrlEncodedContent(param));
        }
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsStringAsync();
    }
}
