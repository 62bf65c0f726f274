/// <summary>
/// Server settings of one x2 booster (sunshine or speed): its multipliers, duration in seconds,
/// the reward multipliers and the video bonus progress.
/// </summary>
public class ConfigInfo {
    public int base_cnt;
    public int double_cnt;
    public int duration;
    public int shine_lack;
    public int shine_red_bag;
    public int bonus_cnt;
    public int bonus_frequency;
}
