// Stand-in for the game's HTTP server and its stats server: one HttpListener on 127.0.0.1 answers
// every path that FlowerConnect and FlowerStatEvent call, from one player record kept in memory,
// in the reply form that FlowerConnect.GetReturnData reads, and serves the resource pack zip.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using WP_SigCheck;

namespace GameServer
{
    public class FlowerServer
    {
        const string StatPrefix = "/ping/flower";
        const string SourcePath = "/source/AssetBundles.zip";
        static readonly string[] AccountNames = { "", "支付宝", "微信", "PayPal" };

        public ServerSettings Settings = new ServerSettings();
        public PlayerRecord Player;
        public List<StatEvent> Stats = new List<StatEvent>();
        /// <summary>When set, the player record is loaded from this file at Start and saved after each request.</summary>
        public string SaveFile;

        HttpListener listener;

        public string GamePath { get; private set; }

        public string StatPath
        {
            get { return GamePath + StatPrefix; }
        }

        public string Start()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            GamePath = "http://127.0.0.1:" + port;
            if (SaveFile != null && File.Exists(SaveFile))
            {
                Player = JsonConvert.DeserializeObject<PlayerRecord>(File.ReadAllText(SaveFile));
            }
            listener = new HttpListener();
            listener.Prefixes.Add(GamePath + "/");
            listener.Start();
            Task.Run(Loop);
            return GamePath;
        }

        public void Stop()
        {
            listener.Close();
        }

        async Task Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                if (path == SourcePath)
                {
                    ServeSource(ctx);
                    return;
                }
                if (Settings.no_answer.Contains(path))
                {
                    ctx.Response.StatusCode = 503;
                    return;
                }
                string query = ctx.Request.RawUrl.Contains('?') ? ctx.Request.RawUrl.Substring(ctx.Request.RawUrl.IndexOf('?') + 1) : "";
                if (ctx.Request.HttpMethod == "POST")
                {
                    query = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                }
                NameValueCollection form = HttpUtility.ParseQueryString(query, Encoding.UTF8);
                Dictionary<string, string> param = form.AllKeys.Where(k => k != null).ToDictionary(k => k, k => form[k]);
                string body;
                lock (this)
                {
                    body = Answer(ctx.Request.HttpMethod, path, param);
                    if (SaveFile != null && Player != null)
                    {
                        File.WriteAllText(SaveFile, JsonConvert.SerializeObject(Player));
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("FlowerServer: " + e);
                ctx.Response.StatusCode = 500;
            }
            finally
            {
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// The resource pack, from a byte offset when the request asks for a range ("bytes=N-").
        /// </summary>
        void ServeSource(HttpListenerContext ctx)
        {
            if (Settings.update_source == null || !File.Exists(Settings.update_source))
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(Settings.update_source);
            int from = 0;
            string range = ctx.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                from = Math.Min(int.Parse(range.Substring(6).Split('-')[0]), bytes.Length);
                ctx.Response.StatusCode = 206;
                ctx.Response.AddHeader("Content-Range", "bytes " + from + "-" + (bytes.Length - 1) + "/" + bytes.Length);
            }
            ctx.Response.ContentType = "application/zip";
            ctx.Response.ContentLength64 = bytes.Length - from;
            ctx.Response.OutputStream.Write(bytes, from, bytes.Length - from);
        }

        string Answer(string method, string path, Dictionary<string, string> param)
        {
            bool stat = path.StartsWith(StatPrefix + "/");
            string model = stat ? path.Substring(StatPrefix.Length) : path;
            string uuid = param.GetValueOrDefault("uuid", "");
            if (Player == null || Player.uuid != uuid)
            {
                Player = NewRecord(uuid);
            }
            // A client holds the authkey only once it has the token that came with it.
            bool signedIn = param.GetValueOrDefault("token", "") == Player.token;
            string sig = SigCheck.MakeSig(method, model, param, signedIn ? Player.authkey : "-1", FlowerConnect.secret);
            if (param.GetValueOrDefault("sig", "") != sig)
            {
                return Reply(1001, "签名错误", null);
            }
            if (stat)
            {
                Stats.Add(new StatEvent { path = path, param = param });
                return Reply(0, "", new Dictionary<string, object> { { "uid", Player.uid } });
            }
            if (!signedIn && model != "/app/version")
            {
                return Reply(1002, "请先登录", null);
            }
            if (Settings.refuse.TryGetValue(model, out string refused))
            {
                return Reply(1, refused, null);
            }
            Dictionary<string, object> req = new Dictionary<string, object>();
            string text = param.GetValueOrDefault("text", "");
            if (text != "")
            {
                req = FlowerConnect.GetMsgPackForBase64String<Dictionary<string, object>>(Slat.SlatDecrypt(text, 6), null);
            }
            PlayerRecord p = Player;
            ServerSettings s = Settings;
            Dictionary<string, object> d = new Dictionary<string, object>();
            switch (method + " " + model)
            {
                case "GET /app/version":
                    d["authkey"] = p.authkey;
                    d["token"] = p.token;
                    d["is_new"] = signedIn ? 0 : 1;
                    d["is_guide"] = s.hide_novice == 1 ? 0 : 1;
                    d["init_sunshine"] = s.init_sunshine;
                    d["init_level"] = s.init_level;
                    d["red_bag_alert"] = s.red_bag_alert;
                    d["quick_level_button"] = s.quick_level_button;
                    d["flower_full_lv_ab"] = s.flower_full_lv_ab;
                    d["free_speed_ab"] = s.free_speed_ab;
                    d["shine_lack_alert"] = s.shine_lack_alert;
                    d["speed_radical_ab"] = s.speed_radical_ab;
                    d["free_speed_get_time"] = s.free_speed_get_time;
                    d["speed_conf"] = s.speed_conf;
                    d["countdown_bonus"] = s.countdown_bonus;
                    d["flower_full_time_range"] = s.flower_full_time_range;
                    d["sun"] = Booster(s.sun, p.sun_bonus_cnt);
                    d["generate"] = Booster(s.generate, p.speed_bonus_cnt);
                    d["update_source_conf"] = SourceConf();
                    // ad_show 1 with an empty slot sets the client's ad fields without asking for an ad.
                    d["ad_show"] = 1;
                    d["ad_slot"] = "";
                    d["ad_type"] = "";
                    d["ad_platform"] = s.ad_platform;
                    if (signedIn)
                    {
                        AskAd(d, "start");
                    }
                    break;
                case "POST /member/flower":
                    p.online_time = Int(req, "online_time");
                    if (!p.flowers.Contains(Int(req, "flower_id")))
                    {
                        // The first flower of each kind brings a cash pack.
                        p.flowers.Add(Int(req, "flower_id"));
                        p.cash_number++;
                        d["new_bonus"] = 1;
                    }
                    break;
                case "POST /member/game":
                    p.sunshine = Double(req, "sunshine");
                    p.level = Int(req, "level");
                    p.land_number = Int(req, "land_number");
                    p.online_time = Int(req, "online_time");
                    if (p.level % 5 == 0 && p.level <= 20)
                    {
                        AskAd(d, "level");
                    }
                    break;
                case "GET /app/bonus_ad":
                    if (Int(req, "bonus_type") == 0 && p.cash_number < 1)
                    {
                        return Reply(1, "没有可领取的红包", null);
                    }
                    AskAd(d, "get_bonus");
                    break;
                case "GET /app/bonus":
                    if (Int(req, "bonus_type") == 0)
                    {
                        if (p.cash_number < 1)
                        {
                            return Reply(1, "没有可领取的红包", null);
                        }
                        p.cash_number--;
                    }
                    p.bonus_nonce = Int(req, "nonce");
                    PayBonus();
                    AddBonus(d);
                    AskAd(d, Int(req, "bonus_type") == 0 ? "get_bonus" : "get_bonus_countdown");
                    break;
                case "GET /app/x2bonus":
                    if (Int(req, "bonus_id") != p.bonus_id || p.bonus_doubled || p.bonus_half <= 0)
                    {
                        return Reply(1, "该红包不能翻倍", null);
                    }
                    if (Int(req, "ad_valid") != 1)
                    {
                        return Reply(1, "视频未看完", null);
                    }
                    p.x2_nonce = Int(req, "nonce");
                    p.bonus_doubled = true;
                    if (p.bonus_type == 1)
                    {
                        p.money = Math.Round(p.money + p.bonus_half, 2);
                    }
                    AddBonus(d);
                    break;
                case "GET /member/flower/full":
                    int count = req.TryGetValue("flower_id_list", out object list) && list is object[] ids ? ids.Distinct().Count() : 0;
                    if (count == 0)
                    {
                        return Reply(1, "没有可领取的满级花", null);
                    }
                    p.full_flowers += count;
                    p.cash_number += count;
                    break;
                case "GET /app/ad":
                    d["ad_show"] = 1;
                    d["ad_slot"] = Str(req, "ad_slot");
                    d["ad_type"] = Str(req, "ad_type");
                    d["ad_platform"] = s.ad_platform;
                    d["ad_code_id"] = s.ad_fill == 1 ? s.ad_platform + "_" + Str(req, "ad_type") : "";
                    break;
                case "POST /app/ad":
                    p.ad_views += Int(req, "ad_valid") == 1 ? 1 : 0;
                    break;
                case "GET /speed/plant":
                    p.quick_cnt++;
                    break;
                case "GET /speed/promote":
                    if (Int(req, "ad_valid") != 1)
                    {
                        return Reply(1, "视频未看完", null);
                    }
                    bool sunshine = Str(req, "promote_type") == "promote_sunshine";
                    ConfigInfo conf = sunshine ? s.sun : s.generate;
                    int cnt = (sunshine ? p.sun_bonus_cnt : p.speed_bonus_cnt) + 1;
                    if (conf.bonus_frequency > 0 && cnt >= conf.bonus_frequency)
                    {
                        cnt = 0;
                        p.cash_number++;
                            d["new_bonus"] = 1;
                    }
                    if (sunshine)
                    {
                        p.sun_bonus_cnt = cnt;
                    }
                    else
                    {
                        p.speed_bonus_cnt = cnt;
                    }
                    d["bonus_cnt"] = cnt;
                    d["bonus_frequency"] = conf.bonus_frequency;
                    break;
                case "POST /member/bind":
                    if (Str(req, "access_token") == "" || Str(req, "openid") == "")
                    {
                        return Reply(1, "微信授权失败", null);
                    }
                    p.bind_status = 1;
                    p.nickname = Str(req, "nickname");
                    p.openid = Str(req, "openid");
                    p.union_id = Str(req, "union_id");
                    d["bind_status"] = 1;
                    break;
                case "GET /member/withdraw":
                    AddWithdrawInfo(d);
                    break;
                case "POST /member/withdraw":
                    int type = Int(req, "account_type");
                    int index = Array.FindIndex(s.withdraw_amounts, a => Math.Abs(a - Double(req, "money")) < 0.001);
                    string refusal = WithdrawRefusal(index);
                    if (type != 2 || p.bind_status != 1)
                    {
                        refusal = (type > 0 && type < AccountNames.Length ? AccountNames[type] : "") + "账号未绑定";
                    }
                    if (refusal != "")
                    {
                        return Reply(1, refusal, null);
                    }
                    double amount = Math.Round((double)s.withdraw_amounts[index], 2);
                    p.money = Math.Round(p.money - amount, 2);
                    p.withdraws.Add(new WithdrawRecord { money = amount, account_type = type, nonce = Int(req, "nonce"), created = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), remark = AccountNames[type] + "提现成功" });
                    AddWithdrawInfo(d);
                    break;
                case "GET /member/withdraw/result":
                    d["list"] = p.withdraws.AsEnumerable().Reverse().Select(w => new DithdrawRecord { money = w.money.ToString(), created = w.created, remark = w.remark }).ToArray();
                    break;
                case "GET /common/update_source":
                    d["update_source_conf"] = SourceConf();
                    break;
                default:
                    return Reply(404, "未知接口" + model, null);
            }
            d["uid"] = p.uid;
            d["money"] = (float)p.money;
            d["cash_number"] = p.cash_number;
            return Reply(0, "", d);
        }

        PlayerRecord NewRecord(string uuid)
        {
            // Derived from the uuid, so a restarted server knows a returning client's keys.
            string key = Md5(Encoding.UTF8.GetBytes("flower-server:" + uuid));
            return new PlayerRecord
            {
                uuid = uuid,
                uid = 100000 + (int)(Convert.ToUInt32(key.Substring(0, 7), 16) % 900000),
                authkey = Md5(Encoding.UTF8.GetBytes("authkey:" + key)),
                token = Md5(Encoding.UTF8.GetBytes("token:" + key)),
                level = Settings.init_level,
                sunshine = Settings.init_sunshine
            };
        }

        /// <summary>
        /// Pays the next red packet: cash, a tenth less each time, or sunshine (priced by the client)
        /// every sunshine_every-th packet and whenever cash is hidden. bonus_half is what x2 adds.
        /// </summary>
        void PayBonus()
        {
            PlayerRecord p = Player;
            p.bonus_id++;
            p.bonus_doubled = false;
            bool adHidden = Settings.hide_modules.ad == 1;
            if (Settings.hide_modules.cash == 1 || (Settings.sunshine_every > 0 && p.bonus_id % Settings.sunshine_every == 0))
            {
                p.bonus_type = 2;
                p.bonus = 0;
                p.bonus_half = adHidden ? 0 : 1;
            }
            else
            {
                p.bonus_type = 1;
                p.bonus = Math.Max(0.01, Math.Round(Settings.bonus_cash * Math.Pow(0.9, p.bonus_id - 1), 2));
                p.bonus_half = adHidden ? 0 : p.bonus;
                p.money = Math.Round(p.money + p.bonus, 2);
            }
        }

        void AddBonus(Dictionary<string, object> d)
        {
            d["bonus_id"] = Player.bonus_id;
            d["bonus_type"] = Player.bonus_type;
            d["bonus"] = Player.bonus;
            d["bonus_half"] = Player.bonus_half;
        }

        void AskAd(Dictionary<string, object> d, string slot)
        {
            if (Settings.hide_modules.ad != 1 && Settings.ad_slots.TryGetValue(slot, out string type))
            {
                d["ad_show"] = 1;
                d["ad_slot"] = slot;
                d["ad_type"] = type;
                d["ad_platform"] = Settings.ad_platform;
                d["ad_code_id"] = Settings.ad_fill == 1 ? Settings.ad_platform + "_" + type : "";
            }
        }

        /// <summary>
        /// Why the quota amount at index cannot be withdrawn now, or "".
        /// </summary>
        string WithdrawRefusal(int index)
        {
            if (index < 0)
            {
                return "提现金额无效";
            }
            if (Player.bind_status != 1)
            {
                return "微信账号未绑定";
            }
            if (index == 0 && Player.withdraws.Any(w => Math.Abs(w.money - Settings.withdraw_amounts[0]) < 0.001))
            {
                return "新人专享仅限一次";
            }
            if (Settings.withdraw_amounts[index] > Player.money + 0.001)
            {
                return "余额不足";
            }
            return "";
        }

        void AddWithdrawInfo(Dictionary<string, object> d)
        {
            List<Dictionary<string, object>> quota = new List<Dictionary<string, object>>();
            for (int i = 0; i < Settings.withdraw_amounts.Length; i++)
            {
                string refusal = WithdrawRefusal(i);
                quota.Add(new Dictionary<string, object>
                {
                    { "money", Settings.withdraw_amounts[i] },
                    { "title", i == 0 ? "新人专享" : "" },
                    { "canClick", refusal == "新人专享仅限一次" ? 0 : 1 },
                    { "canWithdraw", refusal == "" ? 1 : 0 },
                    { "buttonContent", refusal }
                });
            }
            string name = Player.nickname ?? ("玩家" + Player.uid);
            d["bind_status"] = Player.bind_status;
            d["withdraw_quota"] = quota;
            d["withdraw_list"] = Player.withdraws.AsEnumerable().Reverse().Select(w => name + "成功提现" + w.money + "元").Concat(Settings.withdraw_list).ToArray();
        }

        /// <summary>
        /// The resource pack's signs and address; a new sign makes the last one given the old sign.
        /// </summary>
        Dictionary<string, object> SourceConf()
        {
            string sign = "";
            string url = "";
            if (Settings.update_source != null)
            {
                sign = Settings.update_source_sign ?? Md5(File.ReadAllBytes(Settings.update_source));
                url = GamePath + SourcePath;
                if (sign != Player.source_sign)
                {
                    Player.old_source_sign = Player.source_sign ?? "";
                    Player.source_sign = sign;
                }
            }
            return new Dictionary<string, object> { { "oldFileSign", sign == "" ? "" : Player.old_source_sign }, { "newFileSign", sign }, { "sourceUrl", url } };
        }

        static Dictionary<string, object> Booster(ConfigInfo conf, int bonusCnt)
        {
            return new Dictionary<string, object>
            {
                { "base_cnt", conf.base_cnt }, { "double_cnt", conf.double_cnt }, { "duration", conf.duration },
                { "shine_lack", conf.shine_lack }, { "shine_red_bag", conf.shine_red_bag },
                { "bonus_cnt", bonusCnt }, { "bonus_frequency", conf.bonus_frequency }
            };
        }

        /// <summary>
        /// The reply GetReturnData reads; info goes in data.text as Slat(Base64(MsgPack)).
        /// </summary>
        string Reply(int code, string msg, Dictionary<string, object> info)
        {
            Dictionary<string, object> data = null;
            if (info != null)
            {
                data = new Dictionary<string, object>
                {
                    { "force_update", Settings.force_update },
                    { "alert", Settings.alert },
                    { "download", Settings.download },
                    { "hide", Settings.hide_modules.ad == 1 || Settings.hide_modules.cash == 1 ? 1 : 0 },
                    { "hide_modules", Settings.hide_modules },
                    { "text", Slat.SlatEncrypt(FlowerConnect.GetMsgPackForBase64String(info), 6) }
                };
            }
            return JsonConvert.SerializeObject(new Dictionary<string, object> { { "code", code }, { "msg", msg }, { "data", data } });
        }

        static string Md5(byte[] bytes)
        {
            return Convert.ToHexStringLower(MD5.HashData(bytes));
        }

        static int Int(Dictionary<string, object> req, string key)
        {
            return req.TryGetValue(key, out object v) && v != null ? Convert.ToInt32(v) : 0;
        }

        static double Double(Dictionary<string, object> req, string key)
        {
            return req.TryGetValue(key, out object v) && v != null ? Convert.ToDouble(v) : 0;
        }

        static string Str(Dictionary<string, object> req, string key)
        {
            return req.TryGetValue(key, out object v) && v != null ? v.ToString() : "";
        }
    }
}
