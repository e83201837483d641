<%@ Page Language="C#" CodeFile="UserInformation.aspx.cs" Inherits="Users_UserInformation" %>
<html>
<head><title>User information</title></head>
<body>
  <form runat="server">
    <asp:Literal ID="ErrorMessage" runat="server" Visible="false" EnableViewState="false" />
    <p>User name: <asp:Label ID="UserName" runat="server" /></p>
    <p><asp:CheckBox ID="IsApproved" runat="server" Text="Approved" AutoPostBack="true" OnCheckedChanged="IsApproved_CheckedChanged" /></p>
    <p>Last locked out: <asp:Label ID="LastLockedOutDateLabel" runat="server" /></p>
    <p>Created: <asp:Label ID="AccountCreated" runat="server" /></p>
    <p>Password last changed: <asp:Label ID="LastPasswordChangedDate" runat="server" /></p>
    <p><asp:Label ID="LockedOutLabel" runat="server" Text="This account is locked out." />
      <asp:Button ID="UnlockUserButton" runat="server" Text="Unlock" OnClick="UnlockUserButton_Click" /></p>
    <p>New password: <asp:TextBox ID="NewPassword" runat="server" TextMode="Password" /></p>
    <asp:Button ID="UpdateUser" runat="server" Text="Update" OnClick="UpdateUser_Click" />
    <asp:Button ID="CancelUpdate" runat="server" Text="Cancel" OnClick="CancelUpdate_Click" />
  </form>
</body>
</html>
