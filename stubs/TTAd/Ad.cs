// Stand-in for the tt ad SDK that ADController drives. There is no ad network here: an ad with a
// code id loads at once; showing a feed (picture) ad keeps it on screen until it is disposed,
// any other ad plays to its end at once: shown, completed, closed.
using System.Collections.Generic;

namespace TTAd
{
    public enum AdKind
    {
        Splash,
        Feed,
        RewardVideo,
        FullScreenVideo
    }

    public interface IAdListener
    {
        void OnLoaded(Ad ad);
        void OnError(int code, string message);
        void OnShown();
        void OnCompleted();
        void OnClosed();
    }

    public class Ad
    {
        public readonly AdKind Kind;
        public readonly string CodeId;
        // The player the reward is for, as the SDK is told.
        public readonly string UserId;
        private readonly IAdListener listener;
        // The feed ads on screen now.
        public static readonly List<Ad> OnScreen = new List<Ad>();

        private Ad(AdKind kind, string codeId, string userId, IAdListener listener)
        {
            Kind = kind;
            CodeId = codeId;
            UserId = userId;
            this.listener = listener;
        }

        public static void Load(AdKind kind, string codeId, string userId, IAdListener listener)
        {
            if (string.IsNullOrEmpty(codeId))
            {
                listener.OnError(1, "no code id");
                return;
            }
            listener.OnLoaded(new Ad(kind, codeId, userId, listener));
        }

        public void Show()
        {
            listener.OnShown();
            if (Kind == AdKind.Feed)
            {
                OnScreen.Add(this);
                return;
            }
            listener.OnCompleted();
            listener.OnClosed();
        }

        // Closes a feed ad that is on screen.
        public void Dispose()
        {
            if (OnScreen.Remove(this))
            {
                listener.OnClosed();
            }
        }
    }
}
