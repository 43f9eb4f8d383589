/*
 * Static helpers for display: formatting seconds as a clock string, shortening large money values
 * with unit suffixes, converting colors to and from hex, and playing a random voice clip for a
 * doge by its table type. The money formatters divide by the largest power-of-thousand constant
 * the value reaches. They then choose decimals or separators from the quotient. Nothing here keeps
 * state; PlayDogeSound depends on the DogeTable and MusicSystem singletons.
 */
using UnityEngine;
using System;

public class UsefullMethod
{
    public const long MAX_MONEY = 999999999999999999;

    #region 金額字串定義

    //常數
    const string TDP_Format = "0.000";          //總場=100,總局=TDP_Format_4Digit_100，總局位數為3，後2位四捨五入
    const string TDP_Format_4Digit_100 = "0.0"; //總場=10 ,格式放大10倍，後面要加TDP_SubFixUnit_Thousand，Format不處理
    const string TDP_Format_4Digit_10 = "0.00"; //總場=1  ,格式放大10倍，後面要加TDP_SubFixUnit_Thousand  Format不處理
    const string TDP_Format_4Digit_1 = "0.000"; //總場<1  ,格式放大10倍，後面要加TDP_SubFixUnit_Thousand  Format不處理

    const string NUMERAL_Q = "Q";
    const string NUMERAL_T = "T";
    const string NUMERAL_B = "B";
    const string NUMERAL_M = "M";
    const string NUMERAL_K = "K";
    const long ONE_Quadrillion = 1000000000000000;
    const long ONE_TRILLION = 1000000000000;
    const long ONE_BILLION = 1000000000;
    const long ONE_MILLION = 1000000;
    const long ONE_THOUSAND = 1000;
    #endregion
    /// <summary>
    /// Minutes are not folded into hours, and each part is zero-padded to two digits: 125 gives
    /// "02:05", and 3725 gives "62:05".
    /// </summary>
    public static string TimeString(int seconds)
    {

        var minutes = seconds / 60;
        var second = seconds % 60;
        string minutesResult = (minutes >= 10 ? string.Empty : "0") + minutes;
        string secondResult = (second >= 10 ? string.Empty : "0") + second;
        return string.Format("{0}:{1}", minutesResult, secondResult);
    }

    /// <summary>
    /// Shows the value in the unit one step below its magnitude, with a comma as the grouping mark.
    /// For example, 1,234,567 divides by a million to 1.234567, formats as "1.235" and becomes
    /// "1,235K", i.e. thousands. Values from 1,000 to 999,999 get no suffix, so 2,500 gives
    /// "2,500". Below 1,000 the plain number is returned.
    /// </summary>
    public static string MoneyString(long money)
    {
        
        if (money >= ONE_Quadrillion)
        {
            double quadrillion = (double)money / ONE_Quadrillion;
            return quadrillion.ToString(TDP_Format).Replace('.', ',') + NUMERAL_T;
        }
        else if (money >= ONE_TRILLION)
        {
            double trillion = (double)money / ONE_TRILLION;
            return trillion.ToString(TDP_Format).Replace('.', ',') + NUMERAL_B;
        }
        else
        if (money >= ONE_BILLION)
        {
            double billion = (double)money / ONE_BILLION;
            return billion.ToString(TDP_Format).Replace('.', ',') + NUMERAL_M;            
        }
        else
        if (money >= ONE_MILLION)
        {
            double million = (double)money / ONE_MILLION;
            return million.ToString(TDP_Format).Replace('.', ',') + NUMERAL_K;            
        }
        else
        if (money >= ONE_THOUSAND)
        {
            double thousand = (double)money / ONE_THOUSAND;            
            return thousand.ToString(TDP_Format).Replace('.', ',');            
        }
        else        
            return money.ToString();
    }

    /// <summary>
    /// Keeps about four significant digits, because the integer quotient picks 1, 2 or 3 decimals.
    /// For example, 123,456,789 has quotient 123, which is at least 100, so it gives "123.5M".
    /// Likewise 12,345,678 gives "12.35M" and 1,234,567 gives "1.235M". Unlike MoneyString, the
    /// suffix names the unit actually divided by.
    /// </summary>
    public static string MoneyString4Digit(long money)
    {
        if (money >= ONE_Quadrillion)
        {
            double quadrillion = (double)money / ONE_Quadrillion;            
            //小於3位數用TDP_Format表示
            //大於3位數用TDP_Format_4Digit                  
            if ((int)(money / ONE_Quadrillion) >= 100)
            {
                quadrillion = (double)money / ONE_Quadrillion;
                return quadrillion.ToString(TDP_Format_4Digit_100) + NUMERAL_Q;
            }
            else if ((int)(money / ONE_Quadrillion) >= 10)
            {
                quadrillion = (double)money / ONE_Quadrillion;
                return quadrillion.ToString(TDP_Format_4Digit_10) + NUMERAL_Q;
            }
            else 
            {
                quadrillion = (double)money / ONE_Quadrillion;
                return quadrillion.ToString(TDP_Format) + NUMERAL_Q;
            }

        }
        else
        if (money >= ONE_TRILLION)
        {
            //小於3位數用TDP_Format表示
            //大於3位數用TDP_Format_4Digit
            if ((int)(money / ONE_TRILLION) >= 100)
            {
                double trillion = (double)money / ONE_TRILLION;
                return trillion.ToString(TDP_Format_4Digit_100) + NUMERAL_T;
            }
            else if ((int)(money / ONE_TRILLION) >= 10)
            {
                double trillion = (double)money / ONE_TRILLION;
                return trillion.ToString(TDP_Format_4Digit_10) + NUMERAL_T;
            }
            else
            {
                double trillion = (double)money / ONE_TRILLION;
                return trillion.ToString(TDP_Format) + NUMERAL_T;
            }
        }
        else
        if (money >= ONE_BILLION)
        {
            if ((int)(money / ONE_BILLION) >= 100)            
            {
                double billion = (double)money / ONE_BILLION;
                return billion.ToString(TDP_Format_4Digit_100) + NUMERAL_B;   
            }
            else if ((int)(money / ONE_BILLION) >= 10)
            {
                double billion = (double)money / ONE_BILLION;
                return billion.ToString(TDP_Format_4Digit_10) + NUMERAL_B;
            }
            else
            {
                double billion = (double)money / ONE_BILLION;
                return billion.ToString(TDP_Format) + NUMERAL_B;
            }
        }
        else
        if (money >= ONE_MILLION)
        {
            if ((int)(money / ONE_MILLION) >= 100)
            {
                double million = (double)money / ONE_MILLION;
                return million.ToString(TDP_Format_4Digit_100) + NUMERAL_M;
            }
            else if ((int)(money / ONE_MILLION) >= 10)
            {
                double million = (double)money / ONE_MILLION;
                return million.ToString(TDP_Format_4Digit_10) + NUMERAL_M;
            }
            else
            {
                double million = (double)money / ONE_MILLION;
                return million.ToString(TDP_Format) + NUMERAL_M;
            }
        }
        else
        if (money >= ONE_THOUSAND)
        {
            if ((int)(money / ONE_THOUSAND) >= 100)
            {
                double thousand = (double)money / ONE_THOUSAND;
                return thousand.ToString(TDP_Format_4Digit_100) + NUMERAL_K;
            }
            else if ((int)(money / ONE_THOUSAND) >= 10)
            {
                double thousand = (double)money / ONE_THOUSAND;
                return thousand.ToString(TDP_Format_4Digit_10) + NUMERAL_K;
            }
            else
            {
                // Between 1,000 and 9,999 the result has no K and a comma instead of a point,
                // matching MoneyString: 1,234 gives "1,234".
                double thousand = (double)money / ONE_THOUSAND;
                return thousand.ToString(TDP_Format).Replace('.', ',');
            }
        }
        else
            return money.ToString();       
    }

    /// <summary>
    /// 將Color轉成16進位字串
    /// </summary>
    public static string ColorToHex(Color color)
    {
        // 每個通道轉成2碼大寫16進位，依序為R、G、B、A
        // 不足2碼時補0

        return ((int)(color.r * 255)).ToString("X2") + ((int)(color.g * 255)).ToString("X2") + ((int)(color.b * 255)).ToString("X2") + ((int)(color.a * 255)).ToString("X2");
    }

    /// <summary>
    /// 將16進位字串轉成Color
    /// </summary>
    public static Color HexToColor(string hex)
    {
        //Byte 256 = 2 Hex
        //每2碼Hex解析成一個Byte

        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        // The string must start with the first hex digit, with no leading #. Fewer than six
        // characters makes Substring throw, and a non-hex pair makes byte.Parse throw.
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        
        //有8碼時最後2碼為Alpha
        if (hex.Length == 8)
        {
            // Alpha is read only when the string has exactly 8 characters; 6 or 7 characters give
            // an opaque 255. ColorToHex returns 8 characters for channels from 0 to 1, so its
            // output parses back here, except for the truncation it applies when scaling floats to
            // bytes.
            byte a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, a);
        }
        else
            return new Color32(r, g, b, 255);
    }

    /// <summary>
    /// 語音特別處理
    /// </summary>
    public static void PlayDogeSound(string id)
    {
        var dogeTable = TableStation.Load<DogeTable>();
        SoundName name = SoundName.Doge_S_1;

        // Table types 0, 1 and 2 each choose between their own two clips with even odds. Any other
        // type keeps the Doge_S_1 default set just above.
        switch (dogeTable.Type(id))
        {
            case 0:
                // Range(0f, 1f) below 0.5 picks the first voice, otherwise the second.
                name = UnityEngine.Random.Range(0f, 1f) < 0.5f ? SoundName.Doge_S_1 : SoundName.Doge_S_2;
                break;
            case 1:
                name = UnityEngine.Random.Range(0f, 1f) < 0.5f ? SoundName.Doge_M_1 : SoundName.Doge_M_2;
                break;
            case 2:
                name = UnityEngine.Random.Range(0f, 1f) < 0.5f ? SoundName.Doge_L_1 : SoundName.Doge_L_2;
                break;
        }

        SingletonMono<MusicSystem>.Instance.PlaySound(name);
    }
}
