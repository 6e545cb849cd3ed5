/*
 * Back-office login page. Valid credentials send the admin on to group management; otherwise the
 * page shows an error message.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using EvreTix.BLL;

namespace EvreTix.WebSite.Manage
{
    public class Login : Page
    {
        protected TextBox txtName;
        protected TextBox txtPassword;
        protected Label lblMsg;

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            if (new B_Admin().Login(txtName.Text, txtPassword.Text))
            {
                // Redirect ends the response, so the error text below is set only when Login
                // fails.
                Response.Redirect("User/GroupManage.aspx");
            }
            lblMsg.Text = "用户名或密码错误";
        }
    }
}
