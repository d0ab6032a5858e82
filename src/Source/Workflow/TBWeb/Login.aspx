<%@ Page Language="C#" %>
<script runat="server">
    void LogIn_Click(object sender, EventArgs e)
    {
        Topobase.Web.App.Client client = new Topobase.Web.App.Client();
        client.LogIn(UserName.Text);
        Session["TBWeb"] = client;
    }

    void LogOut_Click(object sender, EventArgs e)
    {
        Session.Abandon();
    }
</script>
<html>
<body>
    <form runat="server">
        User name: <asp:TextBox ID="UserName" runat="server" />
        <asp:Button ID="LogIn" Text="Log in" OnClick="LogIn_Click" runat="server" />
        <asp:Button ID="LogOut" Text="Log out" OnClick="LogOut_Click" runat="server" />
    </form>
</body>
</html>
