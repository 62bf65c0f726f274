using System;

/// <summary>
/// Countdown to an absolute UTC time. Its owner calls Tick each frame: OnUpdate is raised while it
/// runs, and OnComplete once when it ends, with isActive already false.
/// </summary>
public class Timer {
    public bool isActive;
    public DateTime expiryTime;
    public TimeSpan setTimeSpan;

    public event Action OnUpdate;
    public event Action OnComplete;

    public TimeSpan GetTimeLeft() {
        TimeSpan left = expiryTime - DateTime.UtcNow;
        return left > TimeSpan.Zero ? left : TimeSpan.Zero;
    }

    public void Tick() {
        if (!isActive) {
            return;
        }
        if (DateTime.UtcNow >= expiryTime) {
            isActive = false;
            if (OnComplete != null) {
                OnComplete();
            }
        } else if (OnUpdate != null) {
            OnUpdate();
        }
    }
}
