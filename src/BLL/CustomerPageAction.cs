using System.Web.UI;

namespace EvreTix.BLL
{
    /// <summary>
    /// 后台页面基类
    /// </summary>
    public class CustomerPageAction : Page
    {
        /// <summary>后台目录路径</summary>
        public static string customPath2 = "/Manage/";
        /// <summary>语言包</summary>
        protected B_Lang lang = new B_Lang();
    }
}
