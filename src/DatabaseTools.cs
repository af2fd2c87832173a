/*
 * Reads typed values out of a server row Hashtable into caller fields passed by ref; the row
 * classes' Decode methods use it. Numbers take one path: the value is turned into invariant text
 * and parsed as a double. A boxed number and a numeric string therefore read alike before the cast
 * to the target type.
 */
using System;
using System.Collections;
using System.Globalization;

namespace DB
{
    /// <summary>
    /// Reads one value of a server row into a field. Each returns whether the key was there and
    /// read; otherwise the field keeps its value.
    /// </summary>
    public static class DatabaseTools
    {
        public static bool UpdateData(Hashtable data, string key, ref long value)
        {
            double number;
            if (!TryGetNumber(data, key, out number))
            {
                return false;
            }
            // The cast truncates toward zero: 12.7 gives 12 and -3.9 gives -3. A value beyond
            // long's range gives an unspecified result, not an exception.
            value = (long)number;
            return true;
        }

        public static bool UpdateData(Hashtable data, string key, ref int value)
        {
            double number;
            if (!TryGetNumber(data, key, out number))
            {
                return false;
            }
            // The same truncation into int. A value such as 3000000000 does not fit and,
            // unchecked, gives an unspecified value.
            value = (int)number;
            return true;
        }

        public static bool UpdateData(Hashtable data, string key, ref bool value)
        {
            if (data == null || !data.ContainsKey(key) || data[key] == null)
            {
                return false;
            }
            // Tried in order: a real bool, then text such as "true" or "False", then any number,
            // where nonzero means true. So 1 and 0.5 give true and "0" gives false. Any other text
            // fails and leaves value unchanged.
            if (data[key] is bool)
            {
                value = (bool)data[key];
                return true;
            }
            bool flag;
            if (bool.TryParse(data[key].ToString(), out flag))
            {
                value = flag;
                return true;
            }
            double number;
            if (!TryGetNumber(data, key, out number))
            {
                return false;
            }
            value = number != 0;
            return true;
        }

        public static bool UpdateData(Hashtable data, string key, ref string value)
        {
            if (data == null || !data.ContainsKey(key) || data[key] == null)
            {
                return false;
            }
            // Any value is turned to text, numbers in invariant form, so 1.5 reads as "1.5"
            // whatever the machine's culture.
            value = Convert.ToString(data[key], CultureInfo.InvariantCulture);
            return true;
        }

        public static bool UpdateData(Hashtable data, string key, ref ArrayList value)
        {
            // A missing key gives null from the Hashtable indexer, and a value that is not a list
            // fails the as cast; both leave value unchanged. The list itself is handed over, not
            // copied.
            ArrayList list = data == null ? null : data[key] as ArrayList;
            if (list == null)
            {
                return false;
            }
            value = list;
            return true;
        }

        private static bool TryGetNumber(Hashtable data, string key, out double number)
        {
            number = 0;
            if (data == null || !data.ContainsKey(key) || data[key] == null)
            {
                return false;
            }
            // NumberStyles.Float accepts a sign, a decimal point and an exponent, but no thousands
            // separator. So "1e3" gives 1000 and "1,000" fails.
            return double.TryParse(Convert.ToString(data[key], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }
    }
}
