/*
 * Static page helpers: back-office IP filtering that ends the response through WriteErrMsg, Ajax
 * detection by request header, and conversion of Chinese text to pinyin initials from GB2312
 * codes.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;

namespace EvreTix.Common
{
    /// <summary>
    /// 页面公用方法
    /// </summary>
    public static class function
    {
        /// <summary>后台访问规则:Web.config 的 AdminAllowIP(逗号分隔)不为空时,只允许其中的地址访问</summary>
        public static void AccessRulo()
        {
            string allow = ConfigurationManager.AppSettings["AdminAllowIP"];
            // An address must match an entry exactly, so spaces after the commas in the setting
            // stop it matching.
            if (!string.IsNullOrEmpty(allow) && !allow.Split(',').Contains(HttpContext.Current.Request.UserHostAddress))
            {
                WriteErrMsg("您的IP地址不允许访问后台");
            }
        }
        /// <summary>是否为 Ajax 请求</summary>
        public static bool isAjax()
        {
            return HttpContext.Current.Request.Headers["X-Requested-With"] == "XMLHttpRequest";
        }
        /// <summary>输出错误信息并结束响应</summary>
        public static void WriteErrMsg(string msg)
        {
            HttpResponse response = HttpContext.Current.Response;
            // End stops the page after the message, so code that follows a call to this method
            // does not run.
            response.Clear(); response.Write(msg); response.End();
        }
        /// <summary>汉字取拼音首字母(大写,按 GB2312 一级汉字区位),其他字符不变</summary>
        public static string GetChineseFirstChar(string text)
        {
            const string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";
            int[] starts = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 53172, 53689, 54481, 55290 };
            Encoding gb2312 = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                byte[] b = gb2312.GetBytes(c.ToString());
                // Only two-byte GB2312 characters get a code. ASCII and other single-byte results
                // give 0, match no start and are kept unchanged.
                int code = b.Length == 2 ? b[0] * 256 + b[1] : 0;
                int i = Array.FindLastIndex(starts, s => s <= code);
                // starts[i] opens the range for letters[i]. The last start has no letter, so codes
                // at or beyond it keep the original character.
                sb.Append(i >= 0 && i < letters.Length ? letters[i] : c);
            }
            return sb.ToString();
        }
    }
}
