/*
 * Orders strings naturally: digit runs compare by numeric value, and other characters compare one
 * at a time, with letters compared case-insensitively. CompareLogical walks both strings with
 * separate indexes. When both indexes are on digits, NumericComparer uses getNumber to find each
 * run's first significant digit and its end, then leaves both indexes on their runs' last digits,
 * so the indexes can drift apart.
 */
using System;

namespace App
{
    public class LogicalStringComparer
    {
        public LogicalStringComparer()
        {
        }

        /// <summary>
        /// Does a case-insensitive and numeric-sensitive comparison.
        /// Numbers embedded in the string are split out for comparison,
        /// so that "abc2abc" is less than "abc10abc".
        /// </summary>
        /// <param name="x">The first object to compare. </param>
        /// <param name="y">The second object to compare. </param>
        /// <returns>A signed number indicating the relative values of <i>x</i> and <i>y</i>.<br/>Less than zero,
        /// if <i>x</i> is less than <i>y</i>.<br/>Zero,
        /// if <i>x</i> equals <i>y</i>.<br/>Greater than zero,
        /// if <i>x</i> is greater than <i>y</i>.
        /// </returns>
        public static int CompareLogical(string x, string y)
        {
            // A null sorts before any string, and two nulls are equal; after that, an empty string
            // sorts before any non-empty one.
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }
            if (x == string.Empty)
            {
                if (y == string.Empty)
                {
                    return 0;
                }
            }
            if (x == string.Empty)
            {
                return -1;
            }
            if (y == string.Empty)
            {
                return 1;
            }
            // If only one string starts with a number by char.IsNumber, that string sorts after
            // the other.
            bool xis_number = char.IsNumber(x, 0);
            bool yis_number = char.IsNumber(y, 0);
            if (xis_number && !yis_number)
            {
                return 1;
            }
            if (!xis_number)
            {
                if (yis_number)
                {
                    return -1;
                }

            }
            int x_index = 0;
            int y_index = 0;
            int result = 0;
            while (true)
            {
                bool xblank = char.IsDigit(x, x_index);
                bool yblank = char.IsDigit(y, y_index);
                if (!xblank && !yblank)
                {
                    bool xsno = char.IsLetter(x, x_index);
                    bool ysno = char.IsLetter(y, y_index);
                    // Two letters compare case-insensitively and two non-letters compare by UTF-16
                    // value, and the raw difference is returned; a letter against a non-letter
                    // makes the letter greater.
                    if ((xsno && ysno) || (!xsno && !ysno))
                    {
                        if (xsno && ysno)
                        {
                            result = char.ToLower(x[x_index]) - char.ToLower(y[y_index]);
                        }
                        else
                        {
                            result = Convert.ToChar(x[x_index]) - Convert.ToChar(y[y_index]);
                        }
                        if (result != 0)
                        {
                            return result;
                        }
                    }
                    else
                    {
                        if (xsno && !ysno)
                        {
                            return 1;
                        }
                        if ((!xsno) && ysno)
                        {
                            return -1;
                        }
                    }
                }
                else if (xblank && yblank)
                {
                    // For "abc2abc" against "abc10abc" at index 3, the runs have 1 and 2
                    // significant digits, so the result is -1.
                    result = NumericComparer(x, ref x_index, y, ref y_index);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    // Inside the loop a digit sorts before a non-digit, the opposite of the
                    // first-character rule.
                    if (xblank)
                    {
                        return -1;
                    }
                    if (yblank)
                    {
                        return 1;
                    }
                }
                x_index++;
                y_index++;
                // A string that runs out first sorts lower.
                if (x_index >= x.Length)
                {
                    if (y_index >= y.Length)
                    {
                        return 0;
                    }
                    return -1;
                }
                else if (y_index >= y.Length)
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Compares by significant-digit count first, then digit by digit, then by total run
        /// length.
        /// </summary>
        private static int NumericComparer(string x, ref int x_index, string y, ref int y_index)
        {
            int x_index_old = x_index;
            int y_index_old = y_index;
            int sss = x_index;
            int ttt = y_index;
            getNumber(x, x_index, ref sss, ref x_index_old);
            getNumber(y, y_index, ref ttt, ref y_index_old);

            int x_index1 = x_index;
            // This is the last digit and not the one past it, because CompareLogical increments
            // both indexes afterward.
            x_index = sss - 1;
            int y_index1 = y_index;
            y_index = ttt - 1;
            int d;
            int d1 = sss - x_index_old;
            int d2 = ttt - y_index_old;
            if (d1 < d2)
            {
                return -1;
            }
            else
            {
                if (d1 > d2)
                {
                    return 1;
                }
            }
            int i = x_index_old;
            int j = y_index_old;
            // The significant lengths are equal here, so j stays inside y's run; "52" against "22"
            // returns '5'-'2' = 3.
            while (i <= x_index)
            {
                d = x[i] - y[j];
                if (d != 0)
                {
                    return d;
                }
                i++;
                j++;
            }
            // When the values are equal, more leading zeros sort lower: "007" against "07" gives
            // run lengths 3 and 2, so -1.
            d1 = sss - x_index1;
            d2 = ttt - y_index1;
            if (d1 == d2)
            {
                return 0;
            }
            else
            {
                if (d1 > d2)
                {
                    return -1;
                }
                return 1;
            }

        }
        /// <summary>
        /// Sets no to the first non-zero digit and sno to one past the run, or to str.Length. For
        /// "a0012b" at index 1, no is 3 and sno is 5; an all-zero run leaves no equal to sno.
        /// </summary>
        private static void getNumber(String str, int index, ref int sno, ref int no)
        {
            no = index;
            sno = index;
            bool flg = true;
            while (char.IsDigit(str, sno))
            {
                if (flg)
                {
                    if (str[sno] == '0')
                    {
                        no = no + 1;
                    }
                    else
                    {
                        flg = false;
                    }
                }
                sno = sno + 1;
                if (sno >= str.Length)
                {
                    return;
                }
            }
        }
    }
}
