/*
 * Stores large numbers as lists of ScientificCount blocks, one per unit from "@" at index 0 to "D"
 * at index 11. Block i is worth UnitNumber × 1000^i and is meant to stay within 0..999. Lists are
 * built from template strings, comma-separated cache text or a float, and ToText prints the
 * highest non-zero block. Comparison reads blocks from the top down. Addition, Subtraction and
 * Multiplication copy their first operand and then run the matching in-place Balance method, which
 * carries values between neighbouring blocks. Separate float helpers map a value to a unit symbol
 * or power through log10.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LargeNumberController
{
    /// <summary> 大數字      單位@ K M G T P E Z Y B N D</summary>
    public static readonly Dictionary<int, string> Dic_UnitKeySort = new Dictionary<int, string>()
    {
        { 0,"@"},
        { 1,"K"},
        { 2,"M"},
        { 3,"G"},
        { 4,"T"},
        { 5,"P"},
        { 6,"E"},
        { 7,"Z"},
        { 8,"Y"},
        { 9,"B"},
        {10,"N"},
        {11,"D"},
    };

    /// <summary> 大數字      單位@ K M G T P E Z Y B N D</summary>
    public static readonly Dictionary<string, int> Dic_UnitValueSort = new Dictionary<string, int>()
    {
        { "@",0},
        { "K",1},
        { "M",2},
        { "G",3},
        { "T",4},
        { "P",5},
        { "E",6},
        { "Z",7},
        { "Y",8},
        { "B",9},
        { "N",10},
        { "D",11},
    };

    /// <summary>
    /// Power of ten for each unit, three per step, so "K" is 10^3 and "D" is 10^33.
    /// </summary>
    public static readonly Dictionary<string, int> Dic_UnitPower = new Dictionary<string, int>()
    {
        { "@",0},
        { "K",3},
        { "M",6},
        { "G",9},
        { "T",12},
        { "P",15},
        { "E",18},
        { "Z",21},
        { "Y",24},
        { "B",27},
        { "N",30},
        { "D",33},
    };

    /// <summary>
    /// 建立ScientificCount結構
    /// </summary>
    public static List<ScientificCount> Create()
    {
        // Builds an all-zero list with one block per unit, in index order.
        List<ScientificCount> lis_ScientificCountStructure = new List<ScientificCount>();
        for (var i_UnitNumber = 0; i_UnitNumber < Dic_UnitKeySort.Count; i_UnitNumber++)
        {
            lis_ScientificCountStructure.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i_UnitNumber], UnitNumber = 0 });
        }
        return lis_ScientificCountStructure;
    }

    public static float AnalysisPowerForString(string parameter)
    {
        //分解參數成數字及指數
        var attriValues = parameter.Split('^');
        var initValue = 0.0f;
        // A number part that does not parse leaves initValue at 0. A string with no '^', or with
        // an unknown unit symbol, throws on the next line. Example: "1.5^M" gives 1.5 × 10^6 =
        // 1500000.
        float.TryParse(attriValues[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out initValue);
        var power = Dic_UnitPower[attriValues[1]];
        return initValue * Mathf.Pow(10, power);
    }

    public static void AnalysisPowerForInt(float num, out float newNum, out int power)
    {
        // The sign is removed before log10 and put back on the result. Example: -45000 gives power
        // 3 and newNum -45.
        var sign = 1;
        if (num < 0)
        {
            num *= -1;
            sign = -1;
        }
        power = LargeNumberController.GetUnitNumber(num);//log10
        newNum = (sign * num) / Mathf.Pow(10, power);
    }

    #region 數字比較
    /// <summary>
    /// 大數字比較
    /// </summary>
    public static int CompareTheSize(this List<ScientificCount> a, List<ScientificCount> b)
    {
        // The fixed start index means both lists must have 12 blocks. The first differing block
        // from the top decides the result, which is correct only when every block is within
        // 0..999.
        for (int i = 11; i >= 0; i--)
        {
            if (a[i].UnitNumber > b[i].UnitNumber)
                return 1;
            else if (a[i].UnitNumber < b[i].UnitNumber)
                return -1;
        }
        return 0;
    }

    public static int CompareTheSize(this List<ScientificCount> a, int b)
    {
        // The int goes through the float overload, so it is split into thousands groups before
        // comparing.
        return CompareTheSize(a, LargeNumberController.ToScientificCountForFloat(b));
    }
    #endregion

    #region 轉換大數字
    /// <summary>
    /// 大數字轉文字
    /// </summary>
    public static string ScientificCountToText(this Text objText, List<ScientificCount> dic_UnitValue)
    {
        // Writes the text into the UI Text and returns the same string.
        return objText.text = LargeNumberController.ToText(dic_UnitValue);
    }
    /// <summary>
    /// 大數字轉文字
    /// </summary>
    public static string ToText(List<ScientificCount> dic_UnitValue)
    {
        var text = "";
        // Only the highest non-zero block and at most part of the block below it are printed. The
        // loop stops at the first non-zero block.
        for (int i = dic_UnitValue.Count - 1; i >= 0; i--)
        {
            if (dic_UnitValue[i].UnitNumber > 0)
            {
                text += dic_UnitValue[i].UnitNumber.ToString();
                // The fraction is written only when the next lower block is non-zero and a digit
                // still fits, so M=12, K=0 shows "12M" and a top block of 1000 shows "1000K".
                if (i - 1 >= 0 && dic_UnitValue[i - 1].UnitNumber > 0 && text.Length < 4)
                {
                    text += ".";
                    var removedZero = dic_UnitValue[i - 1].UnitNumber.ToString("d3");
                    // Digits are trimmed from the right until the whole string fits five
                    // characters and no trailing zero is left. Example: M=123, K=456 gives "123."
                    // then "45", then "4", so the output is "123.4M".
                    while (removedZero.Length + text.Length > 5 || removedZero[removedZero.Length - 1] == '0' && removedZero.Length > 1)
                    {
                        removedZero = removedZero.Remove(removedZero.Length - 1);
                    }
                    text += removedZero;
                }
                if (dic_UnitValue[i].UnitSymbol.Equals("@") == false)
                {
                    text += dic_UnitValue[i].UnitSymbol;
                }
                break;
            }
        }

        // A list whose blocks are all zero, or an empty list, prints "0".
        if (text.Equals(""))
        {
            text = "0";
        }

        return text;
    }
    /// <summary>
    /// 字串轉大數字
    /// </summary>
    public static List<ScientificCount> ToScientificCountForTemp(string value, bool random = false)
    {
        // Takes groups such as "5^K.200^@", so the values cannot contain decimals. A repeated unit
        // symbol throws from Add. With random set, each value becomes Random.Range(0, n), an int
        // in 0..n-1. Units that are not named become zero blocks, so the result always has 12
        // blocks.
        var dic_TempValue = new Dictionary<string, int>();
        var item_List = value.Split('.');
        foreach (var item in item_List)
        {
            var item_Array = item.Split('^');
            if (random)
                dic_TempValue.Add(item_Array[1], Random.Range(0, int.Parse(item_Array[0])));
            else
                dic_TempValue.Add(item_Array[1], int.Parse(item_Array[0]));
        }
        var lis_ScientificCountStructure = new List<ScientificCount>();
        for (var i_UnitNumber = 0; i_UnitNumber < Dic_UnitKeySort.Count; i_UnitNumber++)
        {
            if (dic_TempValue.ContainsKey(Dic_UnitKeySort[i_UnitNumber]))
                lis_ScientificCountStructure.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i_UnitNumber], UnitNumber = dic_TempValue[Dic_UnitKeySort[i_UnitNumber]] });
            else
                lis_ScientificCountStructure.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i_UnitNumber], UnitNumber = 0 });
        }
        return lis_ScientificCountStructure;
    }
    /// <summary>
    /// 字串轉大數字
    /// </summary>
    public static List<ScientificCount> ToScientificCountForCache(string value)
    {
        // Values are read in index order from "@" upward, e.g. "200,5" gives @=200, K=5. The list
        // is as long as the text and is not padded to 12 blocks. More than 12 values throw on the
        // unit lookup.
        var list = new List<ScientificCount>();
        var item_List = value.Split(',');
        for (int i = 0; i < item_List.Length; i++)
        {
            list.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i], UnitNumber = int.Parse(item_List[i]) });
        }
        return list;
    }
    /// <summary>
    /// 浮點數轉大數字
    /// </summary>
    public static List<ScientificCount> ToScientificCountForFloat(float num)
    {
        // Uses the thousands groups of the "N0" text as blocks, e.g. 1234567 gives "1,234,567",
        // reversed to 567, 234, 1, written in the invariant culture whatever the device's.
        var list = new List<ScientificCount>();
        var numStringList = num.ToString("N0", System.Globalization.CultureInfo.InvariantCulture).Split(',');
        System.Array.Reverse(numStringList);
        // Pads with zero blocks up to 12. N0 rounds away the fraction, e.g. 999.6 becomes "1,000".
        // Groups beyond the twelfth are not read.
        for (int i = 0; i < Dic_UnitKeySort.Count; i++)
        {
            if (i >= numStringList.Length)
                list.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i], UnitNumber = 0 });
            else
                list.Add(new ScientificCount() { UnitSymbol = Dic_UnitKeySort[i], UnitNumber = int.Parse(numStringList[i]) });
        }
        return list;
    }

    /// <summary>
    /// 取得大數字新單位的的位置
    /// </summary>
    public static int GetNewUnitSortNumber(string symbol)
    {
        // Example: "K" gives 2. "D" and any unknown symbol both give -1, because no index 12
        // exists and next stays -1 when nothing matches.
        var next = -1;
        foreach (var value in Dic_UnitKeySort.Keys)
        {
            if (Dic_UnitKeySort[value].Equals(symbol))
            {
                next = value + 1;
                break;
            }
        }

        if (Dic_UnitKeySort.ContainsKey(next) == true)
            return next;
        else
            return -1;
    }

    /// <summary>
    /// 取得大數字新單位的的符號
    /// </summary>
    public static string GetNewUnitSortSymbol(string symbol)
    {
        // Same lookup as GetNewUnitSortNumber, returning the next symbol or an empty string.
        var next = -1;
        foreach (var value in Dic_UnitKeySort.Keys)
        {
            if (Dic_UnitKeySort[value].Equals(symbol))
            {
                next = value + 1;
                break;
            }
        }
        if (Dic_UnitKeySort.ContainsKey(next) == true)
            return Dic_UnitKeySort[next];
        else
            return "";
    }
    /// <summary>
    /// 數字取得對應單位的符號
    /// </summary>
    public static string GetUnitSymbol(float num)
    {
        // Truncated log10 picks the unit whose three-digit range holds num, e.g. 45000 gives l=4,
        // which falls in K (3..5). A value below 1, zero included, counts as 0 and gives "@"; a
        // value of 10^36 or more returns "∞".
        var l = Mathf.Max(0, (int)Mathf.Log10(num));
        foreach (var value in Dic_UnitPower.Keys)
        {
            if (Dic_UnitPower[value] <= l && l < Dic_UnitPower[value] + 3)
            {
                return value;
            }
        }
        return "∞";
    }
    /// <summary>
    /// 數字取得對應單位的符號數字
    /// </summary>
    public static int GetUnitNumber(float num)
    {
        // Same range test returning the power. A value below 1, zero included, counts as 0 and
        // returns "@". Values past D return 38.
        var l = Mathf.Max(0, (int)Mathf.Log10(num));
        foreach (var value in Dic_UnitPower.Keys)
        {
            if (Dic_UnitPower[value] <= l && l < Dic_UnitPower[value] + 3)
            {
                return Dic_UnitPower[value];
            }
        }
        return 38;
    }
    #endregion

    #region 加減乘除
    /// <summary>
    /// 乘法平衡
    /// </summary>
    public static List<ScientificCount> MultiplyBalance(this List<ScientificCount> lis_a, float multiply)
    {
        // The products are parked in each block's float number field and UnitNumber is cleared, so
        // the carry pass below starts from zero. The list passed in is changed and returned.
        for (int i = lis_a.Count - 1; i >= 0; i--)
        {
            var value = lis_a[i].UnitNumber * multiply;
            lis_a[i].number = value;
            lis_a[i].UnitNumber = 0;
        }

        for (int i = 0; i < lis_a.Count; i++)
        {
            // One decimal place is kept. That digit × 100 is the share pushed into the block
            // below, e.g. 0.5 of a K is 500 units.
            var v = lis_a[i].number.ToString("F1", System.Globalization.CultureInfo.InvariantCulture).Split('.');
            int whole = 0;
            int decimalN = 0;
            if (v.Length >= 1)
                whole = int.Parse(v[0]);
            if (v.Length >= 2)
                decimalN = int.Parse(v[1]);
            // The lowest block has nothing below it, so its decimal digit is dropped and only the
            // thousands are carried upward. Example: @=600 × 2 gives @=200 and K+=1.
            if (i - 1 < 0)
            {
                lis_a[i + 1].UnitNumber += whole / 1000;
                lis_a[i + 0].UnitNumber += whole % 1000;
            }
            else if (i + 1 >= lis_a.Count)
            {
                // The top block has no block above it, so it is held at 999 and its fraction is
                // not spread.
                if (whole >= 1000)
                {
                    lis_a[i + 0].UnitNumber = 999;
                    continue;
                }
                else
                {
                    int decimalV = (whole % 1000 * 1000);
                    decimalV += (decimalN * 100);
                    decimalV += lis_a[i - 1].UnitNumber;
                    lis_a[i + 0].UnitNumber += decimalV / 1000;
                    lis_a[i - 1].UnitNumber = decimalV % 1000;
                }
            }
            else
            {
                // Thousands carry upward. The rest, scaled by 1000, plus the decimal share and the
                // block below's already settled value is split between this block and the one
                // below. Example: K=3 × 1.5 gives K=4.5, so decimalV = 4000+500+0, K=4 and @=500.
                lis_a[i + 1].UnitNumber += whole / 1000;
                int decimalV = (whole % 1000 * 1000);
                decimalV += (decimalN * 100);
                decimalV += lis_a[i - 1].UnitNumber;
                lis_a[i + 0].UnitNumber += decimalV / 1000;
                lis_a[i - 1].UnitNumber = decimalV % 1000;
            }
        }

        return lis_a;
    }

    /// <summary>
    /// 乘法
    /// </summary>
    public static List<ScientificCount> Multiplication(List<ScientificCount> lis_a, float multiply)
    {
        // Copies each block into a new object so lis_a stays unchanged, then multiplies the copy
        // in place.
        var lis = new List<ScientificCount>();
        for (int i_UnitNumber = 0; i_UnitNumber < lis_a.Count; i_UnitNumber++)
        {
            lis.Add(new ScientificCount() { UnitSymbol = lis_a[i_UnitNumber].UnitSymbol, UnitNumber = lis_a[i_UnitNumber].UnitNumber });
        }
        return MultiplyBalance(lis, multiply);
    }

    /// <summary>
    /// 增加平衡
    /// </summary>
    public static List<ScientificCount> AddBalance(this List<ScientificCount> lis_a, List<ScientificCount> lis_b)
    {
        // Blocks are added from the bottom up, and a carry of 1 lands in the next block before
        // that block is added. Example: K=999, @=500 plus @=600 gives @=100, then K reaches 1000
        // and carries into M. This is enough when both inputs stay within 0..999. The top block
        // keeps any overflow, and lis_b needs at least as many blocks as lis_a.
        for (int i_Number = 0; i_Number < lis_a.Count; i_Number++)
        {
            var value = lis_a[i_Number].UnitNumber + lis_b[i_Number].UnitNumber;
            if (value >= 1000 && i_Number + 1 < lis_a.Count)
            {
                lis_a[i_Number + 1].UnitNumber += 1;
                value -= 1000;
                lis_a[i_Number + 0].UnitNumber = value;
            }
            else
            {
                lis_a[i_Number + 0].UnitNumber = value;
            }
        }
        return lis_a;
    }

    /// <summary>
    /// 增加
    /// </summary>
    public static List<ScientificCount> Addition(List<ScientificCount> lis_a, List<ScientificCount> lis_b)
    {
        // Works on a copy so lis_a stays unchanged. The copy is then added to in place.
        var lis = new List<ScientificCount>();
        for (int i_UnitNumber = 0; i_UnitNumber < lis_a.Count; i_UnitNumber++)
        {
            lis.Add(new ScientificCount() { UnitSymbol = lis_a[i_UnitNumber].UnitSymbol, UnitNumber = lis_a[i_UnitNumber].UnitNumber });
        }
        return AddBalance(lis, lis_b);
    }

    /// <summary>
    /// 減法平衡
    /// </summary>
    public static List<ScientificCount> SubBalance(this List<ScientificCount> lis_a, List<ScientificCount> lis_b)
    {
        // A negative result borrows 1 from the next block and adds 1000 here.
        for (int i_Number = 0; i_Number < lis_a.Count; i_Number++)
        {
            if (lis_b[i_Number].UnitNumber > 0)
            {
                var value = lis_a[i_Number].UnitNumber - lis_b[i_Number].UnitNumber;
                if (value < 0)
                {
                    if (i_Number + 1 < lis_a.Count)
                    {
                        lis_a[i_Number + 1].UnitNumber -= 1;
                        value += 1000;
                        lis_a[i_Number + 0].UnitNumber = value;
                    }
                }
                else
                {
                    lis_a[i_Number + 0].UnitNumber = value;
                }
            }
            else
            {
                // A block that went negative from an earlier borrow borrows again even when lis_b
                // adds nothing here. Example: M=1, K=0, @=0 minus @=1 gives @=999 and K=-1, then
                // K=999 and M=0.
                if (lis_a[i_Number].UnitNumber < 0 && i_Number + 1 < lis_a.Count)
                {
                    lis_a[i_Number + 1].UnitNumber -= 1;
                    lis_a[i_Number + 0].UnitNumber += 1000;
                }
            }
        }
        return lis_a;
    }

    /// <summary>
    /// 減法
    /// </summary>
    public static List<ScientificCount> Subtraction(List<ScientificCount> lis_a, List<ScientificCount> lis_b)
    {
        // Works on a copy so lis_a stays unchanged. lis_b is then subtracted from the copy in
        // place.
        var lis = new List<ScientificCount>();
        for (int i_UnitNumber = 0; i_UnitNumber < lis_a.Count; i_UnitNumber++)
        {
            lis.Add(new ScientificCount() { UnitSymbol = lis_a[i_UnitNumber].UnitSymbol, UnitNumber = lis_a[i_UnitNumber].UnitNumber });
        }
        return SubBalance(lis, lis_b);
    }
    #endregion
}
