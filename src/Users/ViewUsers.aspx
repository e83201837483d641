<%@ Page Language="C#" CodeFile="ViewUsers.aspx.cs" Inherits="Users_ViewUsers" %>
<html>
<head><title>Users</title></head>
<body>
  <form runat="server">
    <asp:Literal ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
    <asp:Literal ID="NoticeMessage" runat="server" Visible="false" EnableViewState="false" />
    <asp:Repeater ID="FilteringUI" runat="server" OnItemCommand="FilteringUI_ItemCommand">
      <ItemTemplate>
        <asp:LinkButton runat="server" Text="<%# Container.DataItem %>" CommandName="<%# Container.DataItem %>" />
      </ItemTemplate>
    </asp:Repeater>
    <asp:GridView ID="UserAccounts" runat="server" AutoGenerateColumns="false"
        OnRowDeleting="UserAccounts_RowDeleting" OnRowDataBound="UserAccounts_RowDataBound">
      <Columns>
        <asp:TemplateField HeaderText="User name">
          <ItemTemplate>
            <a href='UserInformation.aspx?user=<%# Eval("UserName") %>'><asp:Label ID="UserNameLabel" runat="server" Text='<%# Eval("UserName") %>' /></a>
          </ItemTemplate>
        </asp:TemplateField>
        <asp:BoundField DataField="Email" HeaderText="E-mail" />
        <asp:TemplateField>
          <ItemTemplate>
            <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" />
          </ItemTemplate>
        </asp:TemplateField>
      </Columns>
    </asp:GridView>
    <asp:LinkButton ID="lnkFirst" runat="server" Text="First" OnClick="lnkFirst_Click" />
    <asp:LinkButton ID="lnkPrev" runat="server" Text="Previous" OnClick="lnkPrev_Click" />
    <asp:LinkButton ID="lnkNext" runat="server" Text="Next" OnClick="lnkNext_Click" />
    <asp:LinkButton ID="lnkLast" runat="server" Text="Last" OnClick="lnkLast_Click" />
  </form>
</body>
</html>
