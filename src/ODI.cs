using System.Collections.Generic;

/// <summary>
/// Turns "a:1,b:2" into the parameter dictionary {a: "1", b: "2"}; a key is split off at its first ':'.
/// </summary>
public static class ODI {
    public static Dictionary<string, string> StrToObj(string str) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        foreach (string pair in str.Split(',')) {
            int index = pair.IndexOf(':');
            if (index > 0) {
                dict[pair.Substring(0, index)] = pair.Substring(index + 1);
            }
        }
        return dict;
    }
}
