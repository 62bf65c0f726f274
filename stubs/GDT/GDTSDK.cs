// Stand-in for the Tencent GDT ad SDK (Tencent.GDT): its start-up, its log tag and its error.
// There is no ad network here: an ad loads at once and plays to its end when shown.
namespace Tencent.GDT
{
    public static class GDTSDK
    {
        public static bool Initialized { get; private set; }
        // Whether the player taps an ad while it plays; the host's device says.
        public static System.Func<bool> PlayerClicks = () => false;

        public static void Init()
        {
            Initialized = true;
        }
    }

    public static class Constants
    {
        public const string tagForLog = "GDT";
    }

    public class AdError
    {
        private readonly int code;
        private readonly string msg;

        public AdError(int code, string msg)
        {
            this.code = code;
            this.msg = msg;
        }

        public int GetErrorCode()
        {
            return code;
        }

        public string GetErrorMsg()
        {
            return msg;
        }
    }
}
