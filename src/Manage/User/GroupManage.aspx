<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.User.GroupManage" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8" />
<title>会员组管理</title>
<script>
// 双击会员组行:展开其子会员组(state='1' 为收起),再次双击收起
function showlist(gid) {
    var row = document.getElementById("g" + gid);
    if (row.getAttribute("state") != "1") {
        hide(gid);
        row.setAttribute("state", "1");
        return;
    }
    var x = new XMLHttpRequest();
    x.open("POST", location.pathname);
    x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
    x.setRequestHeader("X-Requested-With", "XMLHttpRequest");
    x.onload = function () {
        var list = x.responseText ? JSON.parse(x.responseText) : [], at = row;
        for (var i = 0; i < list.length; i++) {
            var g = list[i], tr = document.createElement("tr");
            tr.id = "g" + g.GroupID;
            tr.setAttribute("data-parent", gid);
            tr.setAttribute("state", "1");
            tr.ondblclick = showlist.bind(null, g.GroupID);
            tr.innerHTML = "<td>" + g.icon + "</td><td>" + g.reg + "</td><td>" + g.isdef + "</td><td>" + g.usernum + "</td><td>" + g.oper + "</td>";
            at.parentNode.insertBefore(tr, at.nextSibling);
            at = tr;
        }
        row.setAttribute("state", "0");
    };
    x.send("want=1&gid=" + gid);
}
function hide(gid) {
    var rows = document.querySelectorAll("tr[data-parent='" + gid + "']");
    for (var i = 0; i < rows.length; i++) {
        hide(rows[i].id.substring(1));
        rows[i].parentNode.removeChild(rows[i]);
    }
}
</script>
</head>
<body>
<form id="form1" runat="server">
<table border="1" cellspacing="0">
<tr><th>会员组名称</th><th>允许注册</th><th>默认</th><th>会员数</th><th>操作</th></tr>
<asp:Repeater ID="Repeater1" runat="server"><ItemTemplate>
<tr id="g<%# Eval("GroupID") %>" <%# ShoworHidden(Eval("GroupID").ToString(), Eval("ParentGroupID").ToString()) %>><td><%# GetIcon(Eval("GroupName").ToString(), Eval("GroupID").ToString(), Eval("ParentGroupID").ToString()) %></td><td><%# GetReg(Eval("RegSelect").ToString()) %></td><td><%# GetDefault(Eval("IsDefault").ToString()) %></td><td><%# GetUserNum(Eval("GroupID").ToString()) %></td><td><%# GetOper(Eval("GroupID").ToString()) %></td></tr>
</ItemTemplate></asp:Repeater>
</table>
共 <asp:Label ID="Allnum" runat="server" /> 个会员组
<asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" /> <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
页次 <asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" />页
每页 <asp:TextBox ID="txtPage" runat="server" Width="30" AutoPostBack="true" CausesValidation="true" OnTextChanged="txtPage_TextChanged" />个
<asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="txtPage" Type="Integer" MinimumValue="1" MaximumValue="2147483647" ErrorMessage="请输入大于 0 的整数" Display="Dynamic" />
转到第 <asp:DropDownList ID="DropDownList3" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList3_SelectedIndexChanged" />页
</form>
</body>
</html>
