/*
 * Serves the back-office page that lists member groups as a paged tree and acts on them. Page_Load
 * checks access. It then takes one of three paths: it answers an Ajax request with a JSON table of
 * a group's child groups, or it runs a default or delete action from the query string and
 * redirects, or it binds the top-level groups. RepeaterBind filters GroupDT to root groups and
 * hands them to PageData, which paginates through PagedDataSource and builds the navigation links
 * and page dropdown. GroupDT and UserDT lazily keep group and user tables in ViewState; the Get
 * helpers turn their rows into HTML, and ClearCache empties both after binding.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.SQLDAL;
using EvreTix.Model;
using EvreTix.Common;
using System.Xml;
using System.Data;
using System.Web.SessionState;

namespace EvreTix.WebSite.Manage.User
{
    public class GroupManage : CustomerPageAction, IRequiresSessionState
    {
        protected Repeater Repeater1;
        protected Label Allnum;
        protected Label Toppage;
        protected Label Nextpage;
        protected Label Downpage;
        protected Label Endpage;
        protected HiddenField CurrentPage;
        protected HiddenField HiddenNodeID;
        protected Label Nowpage;
        protected Label PageSize;
        protected Label pagess;
        protected TextBox txtPage;
        protected DropDownList DropDownList3;
        protected RangeValidator RangeValidator1;
        protected HtmlForm form1;

        private B_Group bll = new B_Group();
        private B_Admin badmin = new B_Admin();
        private B_User buser = new B_User();
        /// <summary>
        /// Holds the page size and index that PageData works out; its PageCount drives the
        /// navigation links and the page dropdown.
        /// </summary>
        protected PagedDataSource pds = new PagedDataSource();//用于对会员组进行分页 
        protected void Page_Load(object sender, EventArgs e)
        {
            function.AccessRulo();
            B_Admin.CheckIsLogged();//检查后台用户登陆状态
            // Ajax requests carrying a want field are answered here and the response is ended, so
            // the permission check and listing below do not run for them.
            if (function.isAjax() && Request.Form["want"] != null)
            {
                int gid = DataConverter.CLng(Request.Form["gid"]);
                // A gid that converts to 0 ends the response with an empty body.
                if (gid == 0)
                {
                    Response.Clear(); Response.End();
                }
                string json = "";
                DataTable dt = bll.GetChildGroup(gid);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // These string columns hold the same HTML fragments the Get helpers build for
                    // each listing row, and they are serialized along with the group columns.
                    dt.Columns.Add(new DataColumn("icon", typeof(string)));
                    dt.Columns.Add(new DataColumn("reg", typeof(string)));
                    dt.Columns.Add(new DataColumn("isdef", typeof(string)));
                    dt.Columns.Add(new DataColumn("usernum", typeof(string)));
                    dt.Columns.Add(new DataColumn("oper", typeof(string)));
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow dr = dt.Rows[i];
                        dt.Rows[i]["icon"] = GetIcon(dr["GroupName"].ToString(), dr["GroupID"].ToString(), dr["ParentGroupID"].ToString());
                        dt.Rows[i]["reg"] = GetReg(dr["RegSelect"].ToString());
                        dt.Rows[i]["isdef"] = GetDefault(dr["IsDefault"].ToString());
                        dt.Rows[i]["usernum"] = GetUserNum(dr["GroupID"].ToString());
                        dt.Rows[i]["oper"] = GetOper(dr["GroupID"].ToString());
                    }
                    json = JsonHelper.JsonSerialDataTable(dt);
                }
                // When the group has no children, json stays empty and an empty body is sent.
                Response.Clear(); Response.Write(json); Response.End();
            }
            if (!Page.IsPostBack)
            {
                if (!badmin.ChkPermissions("UserGroup"))
                {
                    function.WriteErrMsg("没有权限进行此项操作");
                }
                // Both action and id must be present; otherwise the page only binds the list.
                if (!string.IsNullOrEmpty(Request.QueryString["action"]) && !string.IsNullOrEmpty(Request.QueryString["id"]))
                {
                    if (Request.QueryString["action"] == "default")
                    {
                        bll.SetDefaultGroup(DataConverter.CLng(Request.QueryString["id"]));
                    }
                    else if (Request.QueryString["action"] == "del")
                    {
                        // GetDelGroupIDs gets the chosen id plus GroupDT and returns a
                        // comma-separated id list; each entry is handled on its own below.
                        string ids = bll.GetDelGroupIDs(DataConverter.CLng(Request.QueryString["id"]),GroupDT);
                        foreach (string groupid in ids.Split(','))
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, loading the file does not fetch external resources
                            // it references.
                            doc.XmlResolver = null;
                            try
                            {
                                doc.Load(Server.MapPath("/Config/Payment.xml"));
                            }
                            catch (Exception)
                            {
                                function.WriteErrMsg("出现错误");
                            }
                            // The group is read before Del because its name is needed to find its
                            // node in the XML file.
                            M_Group grouplist = bll.GetByID(DataConverter.CLng(groupid));//获取要删除的会员组
                            // The child node name under UserGroups is derived from the group name
                            // by GetChineseFirstChar; when no node matches, the file is saved
                            // again unchanged.
                            string groupname = function.GetChineseFirstChar(grouplist.GroupName);
                            XmlNode node = doc.SelectSingleNode("UserGroups");
                            XmlNode groupnode = node.SelectSingleNode(groupname);
                            if (groupnode != null)
                            {
                                node.RemoveChild(groupnode);
                            }
                            doc.Save(Server.MapPath("/Config/Payment.xml"));
                            bll.Del(DataConverter.CLng(groupid));
                        }
                    }
                    // Redirecting to the bare page drops action and id from the address, so
                    // reloading does not repeat the action.
                    Response.Redirect("GroupManage.aspx");
                }
                RepeaterBind();
                // Runs after binding, so the next read of GroupDT or UserDT, as on a postback,
                // reloads from the data layer instead of reusing this request's tables.
                ClearCache();
            }
        }
        private void RepeaterBind()
        {
            DataTable dt = GroupDT;
            // Filter and sort go on GroupDT's shared DefaultView; ToTable copies the matching rows
            // in that order, so later filters set on that view do not change the rows being paged.
            dt.DefaultView.RowFilter = "ParentGroupID=0";
            dt.DefaultView.Sort = "GroupID Desc";
            PageData(dt.DefaultView.ToTable());
        }
        public void PageData(DataTable dts)
        {
            if (dts != null && dts.DefaultView.Count > 0)
            {
                int Currentpage;
                // The dropdown's choice takes priority over the CurrentPage query value.
                if (!string.IsNullOrEmpty(DropDownList3.SelectedValue)) Currentpage = DataConverter.CLng(DropDownList3.SelectedValue);
                else Currentpage = DataConverter.CLng(Request.QueryString["CurrentPage"]);
                if (Currentpage <= 0)
                {
                    Currentpage = 1;
                }
                pds.DataSource = dts.DefaultView;
                // Page size comes from the text box when it holds a positive number, else from the
                // txtPage query value, else PagedDataSource keeps its default of 10.
                if (string.IsNullOrEmpty(txtPage.Text) && DataConverter.CLng(Request.QueryString["txtPage"]) > 0)
                {
                    pds.PageSize = DataConverter.CLng(Request.QueryString["txtPage"]);
                }
                if (DataConverter.CLng(txtPage.Text) > 0)
                {
                    pds.PageSize = DataConverter.CLng(txtPage.Text);
                }
                pds.AllowPaging = true;
                // With 25 rows and page size 10, PageCount is 3, so a request for page 5 is
                // clamped to 3 and the index becomes 2.
                if (Currentpage > pds.PageCount) Currentpage = pds.PageCount;
                pds.CurrentPageIndex = Currentpage - 1;
                // When every row fits on one page, the first page is used whatever was asked.
                if (dts != null && pds.PageSize >= dts.Rows.Count)
                {
                    pds.CurrentPageIndex = 0;
                    Currentpage = 1;
                }
                try
                {
                    // If binding throws, it is retried below from the first page.
                    Repeater1.DataSource = pds; Repeater1.DataBind();
                }
                catch
                {
                    pds.CurrentPageIndex = 0; Currentpage = pds.PageCount;
                    Repeater1.DataSource = pds;
                    Repeater1.DataBind();
                }
                int PageCount, Previouspage, Nextnum, Lastpage;
                if (dts != null && dts.Rows.Count > 0)
                {
                    Allnum.Text = dts.Rows.Count.ToString();
                }
                else Allnum.Text = "0";
                PageCount = pds.PageCount;
                Previouspage = Currentpage - 1;
                Nextnum = Currentpage + 1;
                Lastpage = PageCount;
                // On the last page the next link points at that page itself and is disabled;
                // continuing the example, page 3 of 3 gives Nextnum 3 instead of 4.
                if (PageCount <= Currentpage)
                {
                    Nextnum = PageCount;
                    Downpage.Enabled = false;
                }
                else
                {
                    Downpage.Enabled = true;
                }
                // On the first page Previouspage becomes 0 and the previous link, carried by the
                // Nextpage label, is disabled; a Currentpage of 0 is raised to page 1 on the next
                // load.
                if (Previouspage <= 0)
                {
                    Previouspage = 0;
                    Nextpage.Enabled = false;
                }
                else
                {
                    Nextpage.Enabled = true;
                }

                txtPage.Text = pds.PageSize.ToString();

                // The carried-over query values are URL-encoded so each stays a single parameter
                // in the generated links.
                string nodeIdParam = HttpUtility.UrlEncode(Request.QueryString["NodeID"]);
                string provinceParam = HttpUtility.UrlEncode(Request.QueryString["province"]);
                string cityParam = HttpUtility.UrlEncode(Request.QueryString["city"]);
                // Each link repeats the page size and the NodeID, province and city values so the
                // next request keeps them; the first-page link sends Currentpage=0, which PageData
                // raises to 1.
                Toppage.Text = "<a href=?txtPage=" + txtPage.Text + "&NodeID=" + nodeIdParam + "&province=" + provinceParam + "&city=" + cityParam + "&Currentpage=0>"+lang.Get("homes")+"</a>";
                Nextpage.Text = "<a href=?txtPage=" + txtPage.Text + "&NodeID=" + nodeIdParam + "&province=" + provinceParam + "&city=" + cityParam + "&Currentpage=" + Previouspage + ">"+lang.Get("previous")+"</a>";
                Downpage.Text = "<a href=?txtPage=" + txtPage.Text + "&NodeID=" + nodeIdParam + "&province=" + provinceParam + "&city=" + cityParam + "&Currentpage=" + Nextnum + ">" + lang.Get("next") + "</a>";
                Endpage.Text = "<a href=?txtPage=" + txtPage.Text + "&NodeID=" + nodeIdParam + "&province=" + provinceParam + "&city=" + cityParam + "&Currentpage=" + Lastpage + ">" + lang.Get("last") + "</a>";

                PageSize.Text = PageCount.ToString();
                Nowpage.Text = Currentpage.ToString();

                DropDownList3.Items.Clear();

                if (Currentpage > PageCount)
                {
                    PageData(dts);
                }

                // The dropdown lists pages 1 to PageCount and selects the current one; a change is
                // handled by DropDownList3_SelectedIndexChanged.
                for (int i = 1; i <= PageCount; i++)
                {
                    DropDownList3.Items.Add(i.ToString());
                }
                DropDownList3.SelectedValue = Nowpage.Text;
            }
        }
        /// <summary>
        /// 获取允许的注册渠道
        /// </summary>
        /// <returns>正确与错误的符号</returns>
        public string GetReg(string Reg)
        {
            // The CBool result of the stored text picks the mark: true gives a green check,
            // anything else a red cross.
            if (DataConverter.CBool(Reg))
            {
                return "<font color='green'>√</font>";
            }
            else
            {
                return "<font color='red'>×</font>";
            }
        }
        /// <summary>
        /// 获取默认组
        /// </summary>
        /// <returns>正确与错误的符号</returns>
        public string GetDefault(string def)
        {
            // Same marks as GetReg, applied to the IsDefault value.
            if (DataConverter.CBool(def))
            {
                return "<font color='green'>√</font>";
            }
            else
            {
                return "<font color='red'>×</font>";
            }
        }
        /// <summary>
        /// Builds the name cell: one tree-line image per ancestor level, a branch image, then one
        /// of two group images depending on whether the group has children, and a link to
        /// Group.aspx with the id.
        /// </summary>
        public string GetIcon(string GroupName, string GroupID, string parentid)
        {
            string str = "";
            // Example: a group whose parent sits directly under a root group has depth 1, so one
            // tree-line image is added.
            int depth = GetDepth(parentid);
            DataTable dt = GroupDT;
            DataView dr = dt.DefaultView;
            for (int i = 0; i < depth; i++)
            {
                str += "<img src='../../Images/TreeLineImages/tree_line4.gif' border='0' width='19' height='20' />";
            }
            str += "<img src='../../Images/TreeLineImages/t.gif' border='0' />";
            // The filter stays set on GroupDT's shared DefaultView; each other reader of that view
            // in this class sets its own RowFilter before reading.
            dr.RowFilter = "ParentGroupID=" + GroupID;
            if (dr.Count > 0)
            {
                str += "<img src='../../Images/TreeLineImages/groups.gif' border='0' /><a href='Group.aspx?id=" + GroupID + "'>" + GroupName + "</a>";
            }
            else
            {
                str += "<img src='../../Images/TreeLineImages/group.gif' border='0' /><a href='Group.aspx?id=" + GroupID + "'>" + GroupName + "</a>";
            }
            return str;
        }
        /// <summary>
        /// 根据父会员组,计算与顶级的目录深度
        /// </summary>
        /// <param name="ParentID">上级会员组,若为0返回0</param>
        /// <returns>层数</returns>
        public int GetDepth(string ParentID)
        {
            // Walks up the parent chain through GroupDT, adding one level per ancestor until a
            // ParentGroupID of 0: for parent 7 whose parent is 3, with 3 under 0, the result is 2.
            // Each ancestor id must be present in GroupDT, or Rows[0] throws.
            int parentGroupID = DataConverter.CLng(ParentID);//父会员组
            int layer = 0;//目录深度
            DataTable dt = GroupDT;
            DataView dr = dt.DefaultView;
            while (parentGroupID > 0)
            {
                dr.RowFilter = "GroupID=" + parentGroupID;
                parentGroupID = DataConverter.CLng(dr.ToTable().Rows[0]["ParentGroupID"]);
                layer++;
            }
            return layer;
        }
        /// <summary>
        /// Builds one group's action links: the default and delete links return to this page
        /// through the action query handled in Page_Load, the rest open other pages with the group
        /// id, and the custom-field link is identical for every group.
        /// </summary>
        public string GetOper(string GroupID)
        {
            return "<a href='GroupManage.aspx?action=default&id=" + GroupID + "'>默认</a> | <a href='Group.aspx?id=" + GroupID + "'>修改</a> | <a href='GroupManage.aspx?action=del&id=" + GroupID + "' >删除</a> | <a href='GroupPermissions.aspx?GroupId=" + GroupID + "'>权限</a> | <a href='GroupConfig.aspx?GroupId=" + GroupID + "'>模型</a> | <a href='UserManage.aspx?GroupId=" + GroupID + "'>会员列表</a> | <a href='"+CustomerPageAction.customPath2+"Content/ModelField.aspx?ModelType=3&ModelID=15'>个性字段</a> | <a href='Group.aspx?ParentID=" + GroupID + "'>添加子会员组</a>";
        }
        /// <summary>
        /// Loads all groups on first read and keeps them in ViewState, so later reads reuse that
        /// table; setting null, as ClearCache does, makes the next read reload it.
        /// </summary>
        public DataTable GroupDT
        {
            get
            {
                if (this.ViewState["GroupDT"] == null)
                {
                    this.ViewState["GroupDT"] = bll.Select_All();
                }
                return this.ViewState["GroupDT"] as DataTable;
            }
            set { this.ViewState["GroupDT"] = value; }
        }
        /// <summary>
        /// Same lazy ViewState caching for the user table, which GetUserNum filters to count
        /// members.
        /// </summary>
        public DataTable UserDT
        {
            get
            {
                if (this.ViewState["UserDT"] == null)
                {
                    this.ViewState["UserDT"] = buser.Sel();
                }
                return this.ViewState["UserDT"] as DataTable;
            }
            set { this.ViewState["UserDT"] = value; }
        }

        public void ClearCache()
        {
            UserDT = null;
            GroupDT = null;
        }
        /// <summary>
        /// 获取会员组会员数
        /// </summary>
        /// <param name="GroupID"></param>
        /// <returns></returns>
        public string GetUserNum(string GroupID)
        {
            // Counting through the view filter avoids a query per group; the GroupID text is
            // placed into the filter expression as a number.
            DataTable dt = UserDT;
            DataView dr = dt.DefaultView;
            dr.RowFilter = "GroupID=" + GroupID;
            return dr.Count.ToString();
        }
        protected string ShoworHidden(string groupID, string parentID)
        {
            // Attribute text for a row: double-clicking calls the page's showlist function with
            // the group id, and state='1' is written for every row.
            return "ondblclick=\"showlist(" + groupID + ");\" state='1'";
        }
        protected void txtPage_TextChanged(object sender, EventArgs e)
        {
            // Rebinding makes PageData read the new page size from txtPage.
            RepeaterBind();
        }
        protected void DropDownList3_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinding makes PageData use the selected page, which wins over the CurrentPage
            // query value.
            RepeaterBind();
        }
    }
}
