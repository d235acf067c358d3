using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Time, text and number helpers. Dates are kept as "Y:M:D:h:m:s" text (local time), the same
/// format BelviriaTimeSync writes and reads.
/// </summary>
public static class BelviriaMath
{
    public static string GetEncodedCurrentTime()
    {
        DateTime now = DateTime.Now;
        return now.Year + ":" + now.Month + ":" + now.Day + ":" + now.Hour + ":" + now.Minute + ":" + now.Second;
    }

    /// <summary>
    /// Seconds from the encoded date to now; 0 when the text is not such a date.
    /// </summary>
    public static float GetTotalSecondsFromEncryptedDate(string encryptedDate)
    {
        string[] parts = (encryptedDate ?? string.Empty).Split(':');
        int[] v = new int[6];
        if (parts.Length != 6)
            return 0f;

        for (int i = 0; i < 6; i++)
        {
            if (!int.TryParse(parts[i], out v[i]))
                return 0f;
        }

        return (float)(DateTime.Now - new DateTime(v[0], v[1], v[2], v[3], v[4], v[5])).TotalSeconds;
    }

    /// <summary>
    /// Time left as text with only the units that matter, for example "1d 2h 3m 4s", "5m 0s" or
    /// "0s". isLimitedToMax keeps only the two largest units ("1d 2h"). Negative times show as 0.
    /// </summary>
    public static string GetSmartElapsedWithTimeFormat(float seconds, bool isLimitedToMax = false)
    {
        long total = (long)Mathf.Max(0f, Mathf.Ceil(seconds));
        long[] values = { total / 86400, total / 3600 % 24, total / 60 % 60, total % 60 };
        string[] units = { "d", "h", "m", "s" };

        int first = 0;
        while (first < 3 && values[first] == 0)
            first++;

        int last = isLimitedToMax ? Mathf.Min(first + 1, 3) : 3;
        StringBuilder text = new StringBuilder();
        for (int i = first; i <= last; i++)
            text.Append(i > first ? " " : string.Empty).Append(values[i]).Append(units[i]);

        return text.ToString();
    }

    /// <summary>
    /// A new unique id part made of letters and digits only, safe inside the save formats.
    /// </summary>
    public static string GetUniqueRandomPrefix()
    {
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// Roman numeral of 1 to 3999, for example 4 gives "IV"; other numbers give their digits.
    /// </summary>
    public static string GetRomanFromNumber(int number)
    {
        if (number < 1 || number > 3999)
            return number.ToString();

        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        StringBuilder roman = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            for (; number >= values[i]; number -= values[i])
                roman.Append(numerals[i]);
        }

        return roman.ToString();
    }

    /// <summary>
    /// "#RRGGBB" for rich text color tags.
    /// </summary>
    public static string ColorToRGBHex(Color color)
    {
        Func<float, int> b = c => Mathf.RoundToInt(Mathf.Clamp01(c) * 255f);
        return string.Format("#{0:X2}{1:X2}{2:X2}", b(color.r), b(color.g), b(color.b));
    }
}
