// Stand-in for the game's server (see FlowerServer): one withdrawal of the player.
namespace GameServer
{
    public class WithdrawRecord
    {
        public double money;
        public int account_type;
        public int nonce;
        public string created;
        public string remark;
    }
}
