using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace WP_SigCheck {
    /// <summary>
    /// Request signature: the MD5 (lowercase hex) of the method, the path, the parameters sorted by
    /// key as k=v (sig itself left out), the authkey and the secret, joined by '&'.
    /// </summary>
    public static class SigCheck {
        public static string MakeSource(string method, string path, Dictionary<string, string> param, string authkey, string secret) {
            List<string> keys = new List<string>(param.Keys);
            keys.Remove("sig");
            keys.Sort(string.CompareOrdinal);
            List<string> parts = new List<string>();
            parts.Add(method.ToUpper());
            parts.Add(path);
            foreach (string key in keys) {
                parts.Add(key + "=" + param[key]);
            }
            parts.Add(authkey);
            parts.Add(secret);
            return string.Join("&", parts);
        }

        public static string MakeSig(string method, string path, Dictionary<string, string> param, string authkey, string secret) {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(MakeSource(method, path, param, authkey, secret)));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash) {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
