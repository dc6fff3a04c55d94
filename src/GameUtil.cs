/*
 * BigInt does arithmetic on non-negative decimal numbers stored as arrays of digit characters and
 * returns each result as a string. Add and Sub walk both arrays from the last digit, carrying or
 * borrowing. Mut multiplies digit by digit into a cell array. Div does long division using
 * CompareTwoStringNum and Sub. GameUtil is an empty MonoBehaviour.
 */
using UnityEngine;

public class GameUtil : MonoBehaviour {
    public GameUtil() {
    }
}

public static class BigInt{
    /// <summary>
    /// The longer array goes first, so _add can treat the shorter one as running out first.
    /// </summary>
    public static string Add(char[] num1, char[] num2) {
        int len1 = num1.Length;
        int len2 = num2.Length;

        if (len1 > len2) {
            return _add(num1, num2);
        } else {
            return _add(num2, num1);
        }

    }

    private static string _add(char[] num1, char[] num2) {
        int l1 = num1.Length;
        int l2 = num2.Length;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        int next = 0;

        l1--; l2--;
        while (l1 >= 0) {
            // Both characters carry the '0' offset of 48, so subtracting 96 removes both. Once the
            // shorter number runs out, only num1's digit and the carry remain. For example,
            // '7'+'5' gives 55+53-96 = 12, so the digit is 2 and the carry is 1.
            int n1 = (l2 >= 0 ? (num1[l1] + num2[l2] - 96 + next) : (num1[l1] - 48 + next));

            next = 0;

            if (n1 >= 10) {
                next = 1;

                n1 -= 10;
            }

            // Digits come out least significant first, so each one is inserted at the front.
            sb.Insert(0, n1);

            l1--;
            l2--;
        }

        // A final carry adds a new leading digit. For example, 99 + 1 gives two carries and then
        // "100".
        if (next > 0) {
            sb.Insert(0, next);
        }

        return sb.ToString();
    }

    /// <summary>
    /// When num1 is smaller, the arrays are swapped so the larger value is subtracted from, and the
    /// sign is reported through isnegative.
    /// </summary>
    public static string Sub(char[] num1, char[] num2, ref bool isnegative) {

        isnegative = false;

        int compare = CompareTwoStringNum(num1, num2);
        if(compare == 0) {
            return "0";
        } else if(compare == -1) {
            char[] ch = num1;
            num1 = num2;
            num2 = ch;

            isnegative = true;
        }

        return Sub(num1, num2);
    }

    /// <summary>
    /// Assumes num1 is at least as large as num2 in value. Zero digits are held back in zeroCount
    /// and written only when a nonzero digit appears above them, so leading zeros are dropped. For
    /// example, 100 - 99 gives "1".
    /// </summary>
    public static string Sub(char[] num1, char[] num2) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        int borrow = 0;
        int zeroCount = 0;
        int n1 = 0;
        int l1 = num1.Length;
        int l2 = num2.Length;

        l1--; l2--;
        while (l1 >= 0) {
            // When both digits are characters their '0' offsets cancel, so only the borrow needs
            // adjusting.
            n1 = (l2 >= 0 ? (num1[l1] - num2[l2] - borrow) : (num1[l1] - 48 - borrow));

            borrow = 0;

            if (n1 < 0) {
                n1 += 10;

                borrow = 1;
            }

            if (n1 > 0) {
                for (int j = 0; j < zeroCount; ++j) {
                    sb.Insert(0, 0);
                }
                zeroCount = 0;
                sb.Insert(0, n1);
            } else {
                zeroCount++;
            }

            l1--;
            l2--;
        }

        return sb.ToString();
    }

    public static string Mut(char[] num1, char[] num2) {
        // 保存一下数组长度
        int l1 = num1.Length;
        int l2 = num2.Length;
        int i, j;

        // A product of an l1-digit and an l2-digit number fits in l1+l2 digits.
        int[] digits = new int[l1 + l2];

        for (i = l1 - 1; i >= 0; i--)
            for (j = l2 - 1; j >= 0; j--) {
                // The product of digits i and j goes to cell i+j+1, and its carry is moved left at
                // once. For example, 12 * 3 fills [0,3,6].
                digits[i + j + 1] += (num1[i] - 48) * (num2[j] - 48);
                digits[i + j] += digits[i + j + 1] / 10;
                digits[i + j + 1] %= 10;
            }

        // 去0
        int k;
        // Skips leading zero cells, so [0,3,6] becomes "36".
        for (k = 0; k < digits.Length; k++)
            if (digits[k] != 0)
                break;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (i = k; i < l1 + l2; i++)
            sb.Append(digits[i]);

        return sb.ToString();
    }

    /// <summary>
    /// Long division: each quotient digit is found by repeated subtraction from the running
    /// remainder.
    /// </summary>
    public static string Div(char[] num1, char[] num2)
    {
        // Only a divisor written as a single "0" is caught here.
        if (num2.Length == 1 && num2[0] == '0') {
            Debug.LogError("除数不能为0");
            return "0";
        }

        int compare = CompareTwoStringNum(num1, num2);
        if(compare == 0) {
            return "1";
        } else if(compare == -1) {
            return "0";
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        int count = 0;
        string remainder = "";

        for(int i = 0; i < num1.Length; i ++) {
            // The first num2.Length-1 digits only build the remainder. After that, each digit
            // brought down produces one quotient digit.
            if (i < num2.Length - 1)
            {
                remainder += (num1[i] - 48).ToString();
            }
            else
            {
                remainder += (num1[i] - 48).ToString();
                // Repeated subtraction counts how many times the divisor fits into the current
                // remainder.
                while(CompareTwoStringNum(remainder.ToCharArray(), num2) >= 0) {
                    remainder = Sub(remainder.ToCharArray(), num2);
                    count++;
                }
                
                // Quotient digits are skipped until the first nonzero one, and every later digit
                // is kept, zeros included. For example, 100 / 5 gives "20". The final remainder is
                // dropped, so the result is the truncated quotient.
                if(count > 0 && sb.Length == 0 || sb.Length > 0) {
                    sb.Append(count);
                }

                count = 0;
            }
        }

        return sb.ToString();
    }


    // num1 < num2 == -1; num2 < num1: 1; num1 == num2: 0
    public static int CompareTwoStringNum(string num1, string num2) {
        return CompareTwoStringNum(num1.ToCharArray(), num2.ToCharArray());
    }

    /// <summary>
    /// Leading zeros are skipped first. The number with more significant digits is larger; with
    /// equal lengths, the first differing digit decides.
    /// </summary>
    public static int CompareTwoStringNum(char[] num1, char[] num2) {
        int result = 0;
        int v1 = 0;
        int v2 = 0;
        while(v1 < num1.Length && num1[v1] == '0') {
            v1++;
        }

        while(v2 < num2.Length && num2[v2] == '0') {
            v2++;
        }

        if(num1.Length - v1 > num2.Length - v2) {
            result = 1;
        } else if(num1.Length - v1 < num2.Length - v2) {
            result = -1;
        } else {
            while(v1 < num1.Length && v2 < num2.Length) {
                if (num1[v1] != num2[v2])
                {
                    result = (num1[v1] > num2[v2]) ? 1 : -1;
                    break;
                }
                v1++;
                v2++;
            }
        }

        return result;
    }
}
