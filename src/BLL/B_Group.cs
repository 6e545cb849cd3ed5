/*
 * Reads and updates the MemberGroup table. GetDelGroupIDs walks an already loaded table, such as
 * the one from Select_All, to collect a group and all its descendants, while Del removes only one
 * row.
 */
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using EvreTix.SQLDAL;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会员组
    /// </summary>
    public class B_Group
    {
        private const string SelectSql = "SELECT GroupID, GroupName, ParentGroupID, RegSelect, IsDefault FROM MemberGroup";
        /// <summary>全部会员组</summary>
        public DataTable Select_All()
        {
            return SqlHelper.ExecuteTable(SelectSql);
        }
        /// <summary>直属子会员组</summary>
        public DataTable GetChildGroup(int gid)
        {
            return SqlHelper.ExecuteTable(SelectSql + " WHERE ParentGroupID=@p0", gid);
        }
        /// <summary>设为默认会员组,其他组取消默认</summary>
        public void SetDefaultGroup(int id)
        {
            // One statement sets the matching group true and every other group false, so at most
            // one default remains; an unknown id leaves none.
            SqlHelper.ExecuteSql("UPDATE MemberGroup SET IsDefault=(GroupID=@p0)", id);
        }
        /// <summary>会员组及其下各级子组的 ID,逗号分隔</summary>
        public string GetDelGroupIDs(int id, DataTable dt)
        {
            string ids = id.ToString();
            // Recurses depth-first through the in-memory rows. If group 1 is the parent of 2 and
            // 3, and 2 is the parent of 4, the result is "1,2,4,3", with children in row order.
            foreach (DataRow dr in dt.Select("ParentGroupID=" + id))
            {
                ids += "," + GetDelGroupIDs(DataConverter.CLng(dr["GroupID"]), dt);
            }
            return ids;
        }
        public M_Group GetByID(int id)
        {
            DataTable dt = SqlHelper.ExecuteTable("SELECT GroupName FROM MemberGroup WHERE GroupID=@p0", id);
            // Expects an existing id; with no row, Rows[0] throws.
            return new M_Group { GroupName = dt.Rows[0]["GroupName"].ToString() };
        }
        public void Del(int id)
        {
            SqlHelper.ExecuteSql("DELETE FROM MemberGroup WHERE GroupID=@p0", id);
        }
    }
}
