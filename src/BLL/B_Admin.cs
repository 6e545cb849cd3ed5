/*
 * Manages the back-office admin session. Login checks a name and password hash against the Admin
 * table. On a match it stores the name and the comma-separated permission codes in session, where
 * CheckIsLogged and ChkPermissions later read them.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    /// <summary>
    /// 后台管理员
    /// </summary>
    public class B_Admin
    {
        /// <summary>未登录时转到后台登录页</summary>
        public static void CheckIsLogged()
        {
            if (HttpContext.Current.Session["AdminName"] == null)
            {
                HttpContext.Current.Response.Redirect(CustomerPageAction.customPath2 + "Login.aspx");
            }
        }
        /// <summary>当前管理员是否拥有权限码</summary>
        public bool ChkPermissions(string code)
        {
            // Compares whole entries, so with "user,group" the code "use" is not found. Expects
            // the value stored by Login, since a null session entry makes Split throw.
            return ((string)HttpContext.Current.Session["AdminPermissions"]).Split(',').Contains(code);
        }
        /// <summary>用户名与密码正确时登录,管理员存入会话</summary>
        public bool Login(string name, string password)
        {
            // The password is compared as the lowercase hex of its UTF-8 SHA-256 digest, so
            // AdminPassword must be stored in that same 64-character form.
            string hash = BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(password))).Replace("-", "").ToLower();
            DataTable dt = SqlHelper.ExecuteTable("SELECT Permissions FROM Admin WHERE AdminName=@p0 AND AdminPassword=@p1", name, hash);
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            HttpContext.Current.Session["AdminName"] = name;
            HttpContext.Current.Session["AdminPermissions"] = dt.Rows[0]["Permissions"].ToString();
            return true;
        }
    }
}
