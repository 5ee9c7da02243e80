/*
 * Static helpers that format numbers for display and do arithmetic on numbers too large for float.
 * StringUnit and StringUnitBrick round a float to a digit string and shorten it with the suffixes
 * K, M, B, T, P, E, Z and Y. The string math methods parse decimal integer strings into
 * System.Numerics.BigInteger and return the result as a string. StringMultWithDot multiplies digit
 * by digit by hand so that it can take decimal points.
 */
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

public class Conversion : MonoBehaviour {

    /// <summary>
    /// Drops whole groups of three digits and adds a comma and a suffix, so labels keep four to six
    /// digits. Example: 12345678 has length 8; removing the last three gives 12345, and a comma at
    /// index 2 gives "12,345K". Up to six digits it only inserts a thousands comma, and beyond 30
    /// digits it returns empty.
    /// </summary>
    public static string StringUnit(float valuefloat)
    {
        string valueString = valuefloat.ToString("##");
        int length = valueString.Length;
        if (length <= 6)
        {
            if (length <= 3)
            {
                return valueString;
            }
            return  valueString.Insert(length - 3, ",");
        }
        if (length <= 9)
        {
            valueString = valueString.Remove(length - 3, 3);
            return valueString.Insert(length - 6, ",") + "K";
        }
        if (length <= 12)
        {
            valueString = valueString.Remove(length - 6, 6);
            return valueString.Insert(length - 9, ",") + "M";
        }
        if (length <= 15)
        {
            valueString = valueString.Remove(length - 9, 9);
            return valueString.Insert(length - 12, ",") + "B";
        }
        if(length <= 18)
        {
            valueString = valueString.Remove(length - 12, 12);
            return valueString.Insert(length - 15, ",") + "T";
        }
        if (length <= 21)
        {
            valueString = valueString.Remove(length - 15, 15);
            return valueString.Insert(length - 18, ",") + "P";
        }
        if (length <= 24)
        {
            valueString = valueString.Remove(length - 18, 18);
            return valueString.Insert(length - 21, ",") + "E";
        }
        if (length <= 27)
        {
            valueString = valueString.Remove(length - 21, 21);
            return valueString.Insert(length - 24, ",") + "Z";
        }
        if (length <= 30)
        {
            valueString = valueString.Remove(length - 24, 24);
            return valueString.Insert(length - 27, ",") + "Y";
        }
        return "";
    }

    //单位转换
    public static string StringUnitBrick(float valuefloat)
    {
        string valueString = valuefloat.ToString("##");
        int length = valueString.Length;
        if (length <= 3)
        {
            return valueString;
        }
        if (length <= 6)
        {
            valueString = valueString.Remove(length - 3, 3) + "K";
            return valueString;
        }
        if (length <= 9)
        {
            valueString = valueString.Remove(length - 6, 6) + "M";
            return valueString;
        }
        if (length <= 12)
        {
            valueString = valueString.Remove(length - 9, 9) + "B";
            return valueString;
        }
        if (length <= 15)
        {
            valueString = valueString.Remove(length - 12, 12) + "T";
            return valueString;
        }
        if (length <= 18)
        {
            valueString = valueString.Remove(length - 15, 15) + "P";
            return valueString;
        }
        if (length <= 21)
        {
            valueString = valueString.Remove(length - 18, 18) + "E";
            return valueString;
        }
        if (length <= 24)
        {
            valueString = valueString.Remove(length - 21, 21) + "Z";
            return valueString;
        }
        if (length <= 27)
        {
            valueString = valueString.Remove(length - 24, 24) + "Y";
            return valueString;
        }
        if (length <= 30)
        {
            valueString = valueString.Remove(length - 27, 27) + "aa";
            return valueString;
        }
        return "";
    }
    //乘法（小数）
    public static string StringMultWithDot(string a, string b)
    {
        char[] arr1 = a.ToCharArray();
        char[] arr2 = b.ToCharArray();
        int l1 = arr1.Length;
        int l2 = arr2.Length;
        // e1 and e2 start at -1 and end as the number of digits after the point: the point sets
        // the count to 0 and each later digit adds one, so "12.34" gives 2.
        int e1 = -1;
        int e2 = -1;
        int[] num1 = new int[l1 + l2];
        int[] num2 = new int[l1 + l2];
        int times = 0;
        for (int i = 0; i < l1; i++)
        {
            if (arr1[i] == '.')
            {
                e1++;
                continue;
            }
            else
            {
                if (e1 != -1)
                {
                    e1++;
                }
            }
            // The digit arrays store character codes rather than digit values, with the point
            // skipped; 48, the code of '0', is subtracted when multiplying.
            num1[times] = System.Convert.ToInt32(arr1[i]);
            times++;
        }
        times = 0;
        for (int j = 0; j < l2; j++)
        {
            if (arr2[j] == '.')
            {
                e2++;
                continue;
            }
            else
            {
                if (e2 != -1)
                {
                    e2++;
                }
            }
            num2[times] = System.Convert.ToInt32(arr2[j]);
            times++;
        }
        if (e1 != -1)
        {
            l1 = l1 - 1;    //减去一次小数点
        }
        if (e2 != -1)
        {
            l2 = l2 - 1;    //减去一次小数点
        }
        // A count of -1 (no point) adds nothing, so e1 now holds the number of fractional digits
        // in the product.
        e1 = Mathf.Max(e1, 0) + Mathf.Max(e2, 0);

        int[] tmp = new int[l1 + l2];

        // Works from the last digits: each digit product is added at i+j+1 and its carry moves
        // left at once. tmp ends up holding l1+l2 digits, with tmp[0] the most significant.
        for (int i = l1 - 1; i >= 0; i--)
        {
            for (int j = l2 - 1; j >= 0; j--)
            {
                tmp[i + j + 1] += (num1[i] - 48) * (num2[j] - 48);
                tmp[i + j] += tmp[i + j + 1] / 10;
                tmp[i + j + 1] %= 10;
            }
        }
        int index;
        for (index = 0; index < l1 + l2 - 1 - e1 && tmp[index] == 0; index++)
            ;
        char[] arr = new char[l1 + l2 + 2];
        int count1 = 0, ind = 0;
        // Copies digits from the first nonzero one and writes '.' once e1 digits remain. The i--
        // makes the loop revisit the same digit after writing the point.
        for (int i = index; i < l1 + l2; i++)
        {
            if (count1 == (l1 + l2 - index - e1))
            {
                arr[ind] = '.';
                i--;
            }
            else
            {
                arr[ind] = (System.Convert.ToString(tmp[i]))[0];
            }
            ind++;
            count1++;
        }
        // Splitting at '.' drops the fraction, so the result is truncated. Example: "1.5" times
        // "2.0" gives 0300 in tmp, 3.00 in arr, and returns "3".
        return new string(arr, 0, ind).Split('.')[0];
    }


    //减法
    public static string StringSub(string a, string b) {
        // Both strings must be whole numbers, with no decimal point, for BigInteger.Parse. The
        // result may be negative.
        return BigInteger.Subtract(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
    //乘法
    public static string StringMultNoDot(string a, string b) {
        // If either operand is empty, this returns "1" without multiplying.
        if (a == "" || b == "") {
            return "1";
        }
        return BigInteger.Multiply(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
    //除法
    public static string StringDivide(string a, string b) {
        // BigInteger division truncates toward zero, so "7" / "2" gives "3". A divisor of "0"
        // throws DivideByZeroException.
        return BigInteger.Divide(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
    /// <summary>
    /// Compares by numeric value, not as text, so "10" against "9" is true. Equal values return
    /// true, and an empty operand returns false.
    /// </summary>
    public static bool StringCompare(string a, string b) {
        if (a == "" || b == "") {
            return false;
        }
        int result = BigInteger.Compare(BigInteger.Parse(a), BigInteger.Parse(b));
        if (result == 1) {
            return true;
        } else if (result == -1) {
            return false;
        } else {
            return true;
        }
    }
    /// <summary>
    /// Equal values count as true, so FloatCompare(0, 0) is true.
    /// </summary>
    public static bool FloatCompare(float a, float b) {
        if (a >= b) {
            return true;
        } else {
            return false;
        }
    }
    public static string StringAdd(string a, string b) {
        return BigInteger.Add(BigInteger.Parse(a), BigInteger.Parse(b)).ToString();
    }
}
