/*
 * Writes an integer in Chinese numerals by working on its decimal string. Translate splits strings
 * of 9 to 15 digits into the part above 亿 and the last eight digits. getString splits anything
 * longer than four digits into a 万 group and the last four. getRe spells each group digit by digit
 * with 千, 百 and 十 units, collapses runs of zeros into one 零 and drops a trailing 零.
 */
using System;

public class NumberArabicToChinese
{

    // 在下面数组中定义权的大小，其中"千百十"权最小。 
    private int[] value = new int[] { 1000, 100, 10 };

    public NumberArabicToChinese()
    {
    }

    /**   
    * 一个将阿拉伯数字转换成中文读写的方法   
    *   
    */
    public static string Translate(long num)
    {
        string str = num.ToString();
        // Only lengths 9–15 get the 亿 split; 123456789 becomes "1" and "23456789" and yields
        // 一亿二千三百四十五万六千七百八十九. Shorter and longer strings go straight to getString.
        if ((str.Length > 8) & (str.Length < 16))
        {
            string[] cutStr = new string[2];
            cutStr[0] = str.Substring(0, str.Length - 8);
            cutStr[1] = str.Substring(str.Length - 8, 8);
            string major = getString(cutStr[0]) + "亿";
            string end = getString(cutStr[1]);
            return major + end;
        }
        else
        {
            return getString(str);

        }
    }

    /**  
      * 将数字转换为汉字  
      *   
      * @param str 数字串  
      */
    private static string getString(string str)
    {

        if (str.Length > 4)
        {
            string[] cutStr = new string[2];
            cutStr[0] = str.Substring(0, str.Length - 4);
            cutStr[1] = str.Substring(str.Length - 4, 4);
            string former = getRe(cutStr[0]);
            string latter = getRe(cutStr[1]);
            // The 万 suffix is skipped only when the upper group is exactly "0000": 100000123
            // yields 一亿 followed by "" for "0000" and 零一百二十三 for "0123".
            if (!cutStr[0].Equals("0000"))
            {
                former = former + "万";
            }

            return former + latter;
        }
        else
        {
            return getRe(str);
        }
    }

    /**  
     * 专为getString(String str)服务的方法  
     */
    private static string getRe(string doWith)
    {
        char[] ch = doWith.ToCharArray();
        int len = ch.Length;
        string temp = string.Empty;
        for (int i = 0; i < len; i++)
        {
            char c = ch[i];
            switch (c)
            {
                case '0':
                    // Runs of zeros give a single 零, so "1001" becomes 一千零一.
                    if (temp.EndsWith("零"))
                    {
                        temp += String.Empty;
                    }
                    else
                    {
                        temp += "零";
                    }
                    break;
                case '1':
                    temp += "一";
                    break;
                case '2':
                    temp += "二";
                    break;
                case '3':
                    temp += "三";
                    break;
                case '4':
                    temp += "四";
                    break;
                case '5':
                    temp += "五";
                    break;
                case '6':
                    temp += "六";
                    break;
                case '7':
                    temp += "七";
                    break;
                case '8':
                    temp += "八";
                    break;
                case '9':
                    temp += "九";
                    break;
                default:

                    break;
            }

            // v is the digit's place value inside the group (1000, 100, 10, 1 for four digits).
            // Zero digits get -1 so no unit follows 零, and places above 千 in a longer group get no
            // unit.
            int v = (int)System.Math.Pow(10, len - i - 1);
            if ((ch[i] + "") == "0")
            {
                v = -1;
            }

            if (v == 1000)
            {
                temp += "千";
                continue;
            }

            if (v == 100)
            {
                temp += "百";
                continue;
            }

            if (v == 10)
            {
                temp += "十";
                continue;
            }
        }
        // Drops a trailing 零 but keeps a lone "0" as 零: "1000" goes 一千零 → 一千, and "10" becomes 一十,
        // never the short form 十.
        if (temp.EndsWith("零") && doWith.Length > 1)
        {
            temp = temp.Substring(0, temp.Length - 1);
        }
        return temp;
    }

}
