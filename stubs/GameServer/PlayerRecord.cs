// Stand-in for the game's server (see FlowerServer): the one player it keeps.
using System.Collections.Generic;

namespace GameServer
{
    public class PlayerRecord
    {
        public string uuid;
        public int uid;
        public string authkey;
        public string token;
        public double money;
        public int cash_number;
        public double sunshine;
        public int level;
        public int land_number;
        public int online_time;
        public int bind_status;
        public string nickname;
        public string openid;
        public string union_id;
        /// <summary>The last red packet paid, and whether its x2 was paid.</summary>
        public int bonus_id;
        public int bonus_type;
        public double bonus;
        public double bonus_half;
        public bool bonus_doubled;
        public int bonus_nonce;
        public int x2_nonce;
        /// <summary>Video boosts counted towards the next cash pack.</summary>
        public int sun_bonus_cnt;
        public int speed_bonus_cnt;
        public int quick_cnt;
        public int ad_views;
        public int full_flowers;
        public List<int> flowers = new List<int>();
        public List<WithdrawRecord> withdraws = new List<WithdrawRecord>();
        public string source_sign;
        public string old_source_sign = "";
    }
}
