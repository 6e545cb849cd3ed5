/*
 * Lenient converters that return defaults instead of throwing on bad input.
 */
using System;

namespace EvreTix.Common
{
    /// <summary>
    /// 数据类型转换
    /// </summary>
    public static class DataConverter
    {
        /// <summary>转为整数,不是数字时为 0</summary>
        public static int CLng(object value)
        {
            int i;
            // Null, "12.5" and out-of-range text all give 0.
            return int.TryParse(Convert.ToString(value), out i) ? i : 0;
        }
        /// <summary>转为布尔值:true/false,或非 0 的数字为真</summary>
        public static bool CBool(string value)
        {
            bool b;
            // "True" or "false" parse directly; other text goes through CLng, so "2" gives true
            // and "abc" gives false.
            return bool.TryParse(value, out b) ? b : CLng(value) != 0;
        }
    }
}
