using System;
using UnityEngine;

/// <summary>
/// Callback handed to the Java tools (OAID, login): Java calls callBack with its result, which
/// goes on to oaidBack.
/// </summary>
public class JavaCallUnityCs : AndroidJavaProxy {
    public Action<string> oaidBack;

    public JavaCallUnityCs() : base("com.tool.JavaCallUnity") {
    }

    public void callBack(string result) {
        if (oaidBack != null) {
            oaidBack(result);
        }
    }
}
