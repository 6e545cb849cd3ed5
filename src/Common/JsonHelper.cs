using System.Data;
using Newtonsoft.Json;

namespace EvreTix.Common
{
    /// <summary>
    /// JSON 序列化
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>表转为 JSON 数组,每行一个以列名为键的对象</summary>
        public static string JsonSerialDataTable(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }
    }
}
