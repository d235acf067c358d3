/*
 * Extension and helper methods for Unity UI Text and TextMeshPro labels. They cover translation
 * lookups through the language manager's core instance, thousands separators, shortening names
 * with dots, and compact notation for large numbers using suffix tables. The Text and
 * TextMeshProUGUI overloads come in matched pairs that write the same result into ui.text.
 * BeautifyNumbers reuses one static list across calls.
 */
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

using System.Text;
using TMPro;

public static class BelviriaUI46Extension
{

    /// <summary>
    /// Every lookup goes through HinolanguageMgr.core, which must be set before any of these
    /// methods run.
    /// </summary>
    public static void GetTranslateFromID(this Text ui, string id, string category = "GLOBAL", bool toLower = false)
    {
        ui.text = HinolanguageMgr.core.GetTranslateFromID(id, category, toLower);
    }

    /// <summary>
    /// The bool overload lets callers pass toLower without naming the default category.
    /// </summary>
    public static void GetTranslateFromID(this Text ui, string id, bool toLower)
    {
        ui.text = HinolanguageMgr.core.GetTranslateFromID(id, "GLOBAL", toLower);
    }

    public static void GetTranslateFromID(this TextMeshProUGUI ui, string id, string category = "GLOBAL", bool toLower = false)
    {
        ui.text = HinolanguageMgr.core.GetTranslateFromID(id, category, toLower);
    }

    public static void GetTranslateFromID(this TextMeshProUGUI ui, string id, bool toLower)
    {
        ui.text = HinolanguageMgr.core.GetTranslateFromID(id, "GLOBAL", toLower);
    }
    ///END GetTranslateFromID

    public static String[] shortNames = new string[] {"K","M","B","T","q","Q","s","S","O","N","d","U","D","!","@","#","$","%","^","&","*","*1e66","*1e69","*1e72","*1e75","*1e78","*1e81","*1e84",
        "*1e87","*1e90","*1e93","*1e96","*1e99","*1e102","*1e105","*1e108","*1e111","*1e114","*1e117","*1e120","*1e123","*1e126","*1e129","*1e132","*1e135","*1e138","*1e141",
        "*1e144","*1e147","*1e150","*1e153","*1e156","*1e159","*1e162","*1e165","*1e168","*1e171","*1e174","*1e177","*1e180","*1e183","*1e186","*1e189","*1e192","*1e195",
        "*1e198","*1e201","*1e204","*1e207","*1e210","*1e213","*1e216","*1e219","*1e222","*1e225","*1e228","*1e231","*1e234","*1e237","*1e240","*1e243","*1e246","*1e249",
        "*1e252","*1e255","*1e258","*1e261","*1e264","*1e267","*1e270","*1e273","*1e276","*1e279","*1e282","*1e285","*1e288","*1e291","*1e294","*1e297","*1e300","*1e303","*1e306"};

    /// <summary>
    /// Shares its indexing with shortNames: index 0 is thousands, and each step is a further factor
    /// of 1000. ShortNotation picks from this table when longName is true.
    /// </summary>
    public static String[] longNames = new String[] { "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion", "Decillion", "Undecillion", "Duodecillion", "Tredecillion", "Quattuordecillion", "Quindecillion", "Sexdecillion", "Septendecillion", "Octodecillion", "Novemdecillion", "Vigintillion", "Unvigintillion", "Duovigintillion", "Trevigintillion", "Quattuorvigintillion", "Quinvigintillion", "Sexvigintillion", "Septenvigintillion", "Octavigintillion", "Novemvigintillion", "Trigintillion", "Untrigintillion", "Duotrigintillion", "Tretrigintillion", "Quattuortrigintillion", "Quintrigintillion", "Sextrigintillion", "Septentrigintillion", "Octatrigintillion", "Novemtrigintillion", "Quadragintillion", "Unquadragintillion", "Duoquadragintillion", "Trequadragintillion", "Quattuorquadragintillion", "Quinquadragintillion", "Sexquadragintillion", "Septquadragintillion", "Octoquadragintillion", "Novemquadragintillion", "Quinquagintillion", "Unquinquagintillion", "Duoquinquagintillion", "Trequinquagintillion", "Quattuorquinquagintillion", "Quinquinquagintillion", "Sexquinquagintillion", "Septquinquagintillion", "Octoquinquagintillion", "Novemquinquagintillion", "Sexagintillion", "Unsexagintillion", "Duosexagintillion", "Tresexagintillion", "Quattuorsexagintillion", "Quinsexagintillion", "Sexsexagintillion", "Septsexaginillion", "Octosexagintillion", "Novemsexagintillion", "Septuagintillion", "Unseptuagintillion", "Duoseptuagintillion", "Treseptuagintillion", "Sexagintillion", "Novemquinquagintillion", "Quattuorseptuagintillion", "Quinseptuagintillion", "Sexseptuagintillion", "Septseptuagintillion", "Octoseptuagintillion", "Novemseptuagintillion", "Octogintillion", "Unoctogintillion", "Duooctogintillion", "Treoctogintillion", "Quattuoroctogintillion", "Quinoctogintillion", "Sexoctogintillion", "Septoctogintillion", "Octooctogintillion", "Novemoctogintillion", "Nonagintillion", "Unnonagintillion", "Duononagintillion", "Trenonagintillion", "Quattuornonagintillion", "Quinnonagintillion", "Sexnonagintillion", "Septnonagintillion", "Onctononagintillion", "Novemnonagintillion", "Centillion", "Uncentillion" };

    public static void ConvertToMoneyFormat(this Text ui)
    {
        // Reformats the label's own text, so the text should be a plain digit string. Commas
        // already in the text count as digits, so more commas get inserted.
        ui.text = BeautifyNumbers(ui.text);
    }

    public static void ConvertToMoneyFormat(this TextMeshProUGUI ui)
    {
        ui.text = BeautifyNumbers(ui.text);
    }

    /// <summary>
    /// This list is shared across calls so its storage can be reused. It is cleared at the start of
    /// each call.
    /// </summary>
    private static List<char> beautifyList = new List<char>();

    public static string BeautifyNumbers(this string val)
    {
        int length = val.Length;
        // Strings of one or two characters return unchanged. Three-character strings also pass
        // through the loop without gaining a comma.
        if (length < 3)
        {
            return (val);
        }

        StringBuilder res = new StringBuilder();

        int delim = 1;
        if (beautifyList == null)
        {
            beautifyList = new List<char>();
        }
        else
        {
            beautifyList.Clear();
        }

        // Walks from the last character and adds a comma after every third character counted from
        // the right, except after the leftmost one. For example, "1234567" collects 7,6,5 ','
        // 4,3,2 ',' 1, and the reverse pass below yields "1,234,567".
        for (int i = length - 1; i >= 0; i -= 1)
        {
            beautifyList.Add(val[i]);
            if (i > 0 && delim % 3 == 0)
            {
                beautifyList.Add(',');
            }
            delim++;
        }
        length = beautifyList.Count;
        for (int i = length - 1; i >= 0; i -= 1)
        {
            res.Append(beautifyList[i]);
        }
        return (res.ToString());
    }

    ///END Utilities of MOney Format

    public static void FilterNameByDots(this Text ui, int length = 13)
    {
        //PlayerName
        int _total = ui.text.Length;

        // With the default length 13, a 20-character name keeps its first 8 characters and its
        // last 2. That gives 8 + 3 dots + 2 = 13.
        if (_total <= length)
        {
            //do nothing
        }
        else
        {
            //get 5 word only
            string _LeftPart = ui.text.Substring(0, length - 5);
            // length must be at least 5, or the head Substring gets a negative count and throws.
            string _EndPart = ui.text.Substring(_total - 2, 2);

            //Final Result : left part, 3 dots, right part
            ui.text = _LeftPart + "..." + _EndPart;
        }
    }

    /// <summary>
    /// Applies the same rule as the Text overload to a TextMeshPro label.
    /// </summary>
    public static void FilterNameByDots(this TextMeshProUGUI ui, int length = 13)
    {
        //PlayerName
        int _total = ui.text.Length;

        if (_total <= length)
        {
            //do nothing
        }
        else
        {
            //get 5 word only
            string _LeftPart = ui.text.Substring(0, length - 5);
            string _EndPart = ui.text.Substring(_total - 2, 2);

            //Final Result : left part, 3 dots, right part
            ui.text = _LeftPart + "..." + _EndPart;
        }
    }

    /// <summary>
    /// Empties the builder. With wipeout, it first writes spaces up to the old length and then
    /// truncates again.
    /// </summary>
    public static void Clear(this StringBuilder sb, bool wipeout = true)
    {
        int length = sb.Length;
        sb.Length = 0;
        if (wipeout)
        {
            sb.Append(new string(' ', length));
            sb.Length = 0;
        }
    }

    public static void ShortNotation(this UnityEngine.UI.Text ui, double value, bool longName = false)
    {
        ui.text = ShortNotation(value, longName);
    }

    public static void ShortNotation(this TextMeshProUGUI ui, double value, bool longName = false)
    {
        ui.text = ShortNotation(value, longName);
    }

    #region Garbage Free String Builder Extention Method
    /// <summary>
    /// Returns the builder's private _str field, read through reflection, instead of calling
    /// ToString. It depends on the runtime's StringBuilder having a field with that name.
    /// </summary>
    public static string GarbageFreeString(this StringBuilder sb)
    {
        string result = (string)sb.GetType().GetField("_str", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sb);

        return result;
    }
    #endregion

    public static string ShortNotation(double value, bool longName = false)
    {
        int arraysize = shortNames.Length;
        // exp is the floor of log10, which is the digit count minus one for values of 1 or more.
        // For example, 1,234,567 gives exp 6 and arrayloc 6/3 - 1 = 1, the "M" / "Million" slot.
        int exp = UnityEngine.Mathf.FloorToInt((float)Math.Log10(value));
        int arrayloc = UnityEngine.Mathf.FloorToInt(exp / 3);
        arrayloc = arrayloc - 1;
        bool infinity = false;
        // Below 1000 the value is returned with default formatting, with no suffix and no comma
        // decimal.
        if (exp < 3) { return value.ToString(); } //Return value if less than One Thousand.
        else if (arrayloc > arraysize - 1)
        {
            arrayloc = arraysize - 1;
            infinity = true;
        }

        // Values beyond the last shortNames slot return the word Infinity instead of a suffix.
        if (infinity == true) { return "Infinity"; }

        string ValueType = string.Empty;

        if (!longName) { ValueType = shortNames[arrayloc]; } //short Name
        else { ValueType = longNames[arrayloc]; } //Long Name

        // Divides by 1000 to the power arrayloc + 1. For example, 1,234,567 / 10^6 = 1.234567,
        // which formats to two decimals as 1.23.
        double valueConvert = value / Math.Pow(10, (arrayloc + 1) * 3);

        string ret = valueConvert.ToString("0.00");
        string[] tmpVal = ret.Split('.');
        bool isClean = false;

        // A zero fractional part drops the decimals, so 2,000,000 becomes "2M" rather than
        // "2.00M". The Split on '.' expects the current culture to write a dot as the decimal
        // separator.
        if (tmpVal.Length > 1 && int.Parse(tmpVal[1]) == 0)
        {
            isClean = true;
            ret = tmpVal[0];
        }

        if (!isClean)
        {
            // Otherwise the dot becomes a comma, giving "1,23M" for 1,234,567.
            ret = ret.Replace('.', ',');
        }

        // The suffix is appended with no space, so longName gives "1,23Million".
        ret = ret + ValueType;

        return ret;
    }
}
