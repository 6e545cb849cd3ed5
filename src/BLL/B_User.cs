/*
 * Returns every member with its group ID, unfiltered and unpaged, from the Member table.
 */
using System.Data;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员
    /// </summary>
    public class B_User
    {
        /// <summary>全部会员及其会员组</summary>
        public DataTable Sel()
        {
            return SqlHelper.ExecuteTable("SELECT UserID, UserName, GroupID FROM Member");
        }
    }
}
