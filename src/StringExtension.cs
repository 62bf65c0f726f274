/*
 * Formats a double as a short amount. Below 10000 it shows a whole number; above that it divides
 * by 1000 until under 1000 and adds a suffix, so 25000 gives 25.00K and 1500000 gives 1.50M.
 */
using UnityEngine;

static class StringExtension
{
    
    public static string[] formatting = new string[] {string.Empty, "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af", "ag", "ah", "ai", "aj", "ak", "al", "am"};

    public static string ToCurrency(this double value)
    {
        if (value < 10000)
        {
            return value.ToString("F0");
        }

        var count = 0;
        var newValue = value;
        while (newValue >= 1000)
        {
            newValue /= 1000;
            ++count;

            // At 1000^18 or more the suffixes run out and the value is shown in scientific
            // notation.
            if (count >= formatting.Length)
            {
                return value.ToString("e2");
            }
        }

        return newValue.ToString("F2") + formatting[count];


    }

}
