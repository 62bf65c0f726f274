// Stand-in for the game's server (see FlowerServer): what a run can set on it.
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// Settings the server hands out; the fields carry the protocol's names. Timers are in seconds
    /// (flower_full_time_range in hours, 0 being one second).
    /// </summary>
    public class ServerSettings
    {
        // A/B flags and timers of /app/version
        public int red_bag_alert = 1;
        public int quick_level_button = 1;
        public int flower_full_lv_ab = 1;
        public int free_speed_ab = 2;
        public int shine_lack_alert = 1;
        public int speed_radical_ab = 0;
        public int free_speed_get_time = 4 * 3600;
        public speedConf speed_conf = new speedConf { speed_time = 30, colling_time = 20 };
        public TimeRedCash countdown_bonus = new TimeRedCash { init = new int[] { 10, 20 }, normal = 30 };
        public int[] flower_full_time_range = { 0, 0, 1 };
        public ConfigInfo sun = new ConfigInfo { base_cnt = 2, double_cnt = 4, duration = 120, shine_lack = 300, shine_red_bag = 200, bonus_frequency = 3 };
        public ConfigInfo generate = new ConfigInfo { base_cnt = 2, double_cnt = 4, duration = 120, shine_lack = 300, shine_red_bag = 200, bonus_frequency = 3 };
        public double init_sunshine = 100;
        public int init_level = 1;
        /// <summary>1: a new player skips the novice guide (is_guide 0).</summary>
        public int hide_novice;
        public HideModules hide_modules = new HideModules();
        public int force_update;
        public string alert = "发现新版本，请更新";
        public string download = "";
        /// <summary>"gdt" or "tt".</summary>
        public string ad_platform = "gdt";
        /// <summary>
        /// Slots the server asks the client to show, with their ad type: "start" (start ad of a
        /// returning player), "get_bonus", "get_bonus_countdown", "level" (levels 5, 10, 15, 20).
        /// </summary>
        public Dictionary<string, string> ad_slots = new Dictionary<string, string>();
        /// <summary>0: slots are handed out with no ad code id, so no ad loads for them.</summary>
        public int ad_fill = 1;
        /// <summary>Zip served as the resource pack; its MD5 is the file sign unless update_source_sign is set.</summary>
        public string update_source;
        public string update_source_sign;
        /// <summary>Cash of the first red packet; each later one pays a tenth less. Every sunshine_every-th packet is sunshine.</summary>
        public double bonus_cash = 0.3;
        public int sunshine_every = 3;
        /// <summary>Withdrawal amounts; the first is the once-only newcomer amount.</summary>
        public float[] withdraw_amounts = { 0.3f, 1, 5, 10, 20, 50 };
        public string[] withdraw_list = { "陈**成功提现0.3元", "moon***成功提现1元", "刘**成功提现5元" };
        /// <summary>Paths answered with code 1 and this msg, e.g. {"/app/bonus":"系统繁忙"}.</summary>
        public Dictionary<string, string> refuse = new Dictionary<string, string>();
        /// <summary>Paths left with no answer (the request fails), e.g. ["/app/bonus"].</summary>
        public List<string> no_answer = new List<string>();
    }
}
