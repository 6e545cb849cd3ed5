/*
 * Builds provider-neutral commands from the EvreTix connection string. Each call opens its own
 * connection and closes it when the command finishes.
 */
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace EvreTix.SQLDAL
{
    /// <summary>
    /// 数据库访问:打开 Web.config 中名为 EvreTix 的连接,执行参数化 SQL(参数依次为 @p0、@p1…)
    /// </summary>
    public static class SqlHelper
    {
        private static DbCommand CreateCommand(string sql, object[] args)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["EvreTix"];
            DbConnection conn = DbProviderFactories.GetFactory(cs.ProviderName).CreateConnection();
            conn.ConnectionString = cs.ConnectionString;
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // Arguments bind by position: the first value fills @p0, the second @p1, and so on.
            // The placeholders in the SQL must follow this numbering.
            for (int i = 0; i < args.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = args[i];
                cmd.Parameters.Add(p);
            }
            // Returns with the connection already open. The caller owns the connection and must
            // dispose it, as both Execute methods do.
            conn.Open();
            return cmd;
        }
        /// <summary>查询,返回结果表</summary>
        public static DataTable ExecuteTable(string sql, params object[] args)
        {
            // The nested using closes the connection after execution, before the command itself is
            // disposed.
            using (DbCommand cmd = CreateCommand(sql, args))
            using (cmd.Connection)
            {
                DataTable dt = new DataTable("Table");//ViewState 序列化需要表名
                // Load reads all rows into memory, so the table stays usable after the connection
                // closes.
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }
        /// <summary>执行,返回受影响的行数</summary>
        public static int ExecuteSql(string sql, params object[] args)
        {
            using (DbCommand cmd = CreateCommand(sql, args))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
