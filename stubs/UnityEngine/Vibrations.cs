// Stand-in for the device's haptic (vibration) plug-in: there is no device here, so it keeps a
// count of the haptics asked for and the last one.
public enum VibrationsHaptic
{
    Light
}

public static class Vibrations
{
    public static int HapticCount;
    public static VibrationsHaptic LastHaptic;

    public static void DoHaptic(VibrationsHaptic haptic)
    {
        HapticCount++;
        LastHaptic = haptic;
    }
}
