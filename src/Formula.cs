/*
 * Pure numeric formulas for plant value and price, level targets, rewards and plant cooldown.
 */
using System;

static class Formula
{

    public static double GetPlantValue(int checkIndex, int checkLevel)
    {
        // For example, index 2 and level 5 give 3 * 5 = 15.
        return Math.Round((checkIndex + 1)  * checkLevel  * 1d);
    }

    public static double GetPlantPrice(int checkIndex, int checkLevel, int n = 1)
    {
        // With n = 1 the exponent is 0.085 * checkLevel, and each further n adds 50 levels. Index
        // 0, level 0, n 1 gives 30.
        return Math.Round(30 * Math.Pow(checkIndex + 1, 3.74) * Math.Exp(0.085 * (checkLevel + n*50 -50)));
    }
    
    public static int GetFloorReLevel(int level)
    {
        return 20 * level;
    }
    
    public static double GetLevelNextValueMax(int level)
    {
        // After the final /2 the base is 500 * level^1.75. Levels 1 to 20 are divided further, so
        // level 1 gives 1000 / 5 / 2 = 100. Levels 16 to 20 use a divisor running from 1.5 down to
        // 1.1.
        double num = 500d * Math.Pow(level, 1.75d)*2;
        if (level <= 20)
        {
            if(level >= 1 && level <= 5){
                num /= 5;
            }
            else if (level >= 6 && level <= 10)
            {
                num /= 4;
            }
            else if (level >= 11 && level <= 12)
            {
                num /= 3;
            }
            else if (level >= 13 && level <= 15)
            {
                num /= 2;
            }
            else if (level >= 16 && level <= 20)
            {
                num /= (3 - (level * 0.1f) + 0.1f);
            }
        }
        return num/2;
    }
    
    public static double GetUpLevelReward(int level)
    {
        return 500 * Math.Pow(level, 7/4f);
    }
    
    // 看广告获取信息加成倍数
    public static double GetRewardForAD(int level)
    {
        return 1 * GetUpLevelReward(level);
    }
    
    // 看广告获取收益加成倍数
    public static double GetOfflineReward(double totalRevenue)
    {
        return totalRevenue * 0.2f;
    }
    
    //浇水时减少的收益
    public static double GetPlantCoolDownTime(int checkIndex)
    {
        // Indexes 0 to 2 give 0. From index 3 the result is index * 20, so index 3 gives 60.
        int temp = checkIndex + 1;
        int mini = 3;
        if (temp > mini)
        {
            return (temp - 1) * 20;
        }

        return 0;
    }
}
