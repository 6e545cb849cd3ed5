<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员登录</title></head>
<body>
<form id="form1" runat="server">
用户名 <asp:TextBox ID="txtName" runat="server" />
密码 <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" />
<asp:Label ID="lblMsg" runat="server" ForeColor="Red" />
</form>
</body>
</html>
